using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Licence state flags, and the first step of the lock code: a digest of the machine's identity.
/// </summary>
internal static class b {
    public static bool bo, bp, bq, br, bs, bt, bu, bv, bw;

    /// <summary>
    /// Digest of the value as upper-case hexadecimal text
    /// </summary>
    public static string bx(string value) {
        using (SHA256 sha = SHA256.Create()) {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
            StringBuilder text = new StringBuilder(hash.Length * 2);
            foreach (byte part in hash) {
                text.Append(part.ToString("X2"));
            }
            return text.ToString();
        }
    }
}
