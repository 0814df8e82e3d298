/// <summary>
/// Lock code and serial number derivation.
/// </summary>
internal static class i {
    private const int GroupLength = 5;

    /// <summary>
    /// Keeps the first n characters of the value
    /// </summary>
    public static string ds(string value, int n) {
        return value.Length <= n ? value : value.Substring(0, n);
    }

    /// <summary>
    /// Writes the code in dash-separated groups, as the lock code box shows it
    /// </summary>
    public static string dv(string code) {
        System.Text.StringBuilder grouped = new System.Text.StringBuilder();
        for (int pos = 0; pos < code.Length; pos += GroupLength) {
            if (pos > 0) {
                grouped.Append('-');
            }
            grouped.Append(code, pos, System.Math.Min(GroupLength, code.Length - pos));
        }
        return grouped.ToString();
    }

    /// <summary>
    /// Derives the serial number from the lock code and the salt, in the same way as the lock code
    /// </summary>
    public static string dw(string lockCode, string salt) {
        return dv(ds(b.bx(lockCode + salt), 20));
    }
}
