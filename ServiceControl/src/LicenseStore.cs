using System.IO;
using System.Text;

/// <summary>
/// Reads and writes the licence and trial files.
/// </summary>
internal static class LicenseStore {
    /// <summary>
    /// The bytes that were last read or written
    /// </summary>
    public static byte[] fo;

    /// <summary>
    /// Returns the file's text, or the empty string when the file doesn't exist
    /// </summary>
    public static string fq(string path) {
        if (!File.Exists(path)) {
            return string.Empty;
        }
        fo = File.ReadAllBytes(path);
        return Encoding.UTF8.GetString(fo);
    }

    /// <summary>
    /// Writes the text to the file
    /// </summary>
    public static void fr(string path, string text) {
        fo = Encoding.UTF8.GetBytes(text);
        File.WriteAllBytes(path, fo);
    }
}
