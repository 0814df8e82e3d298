// Stand-in for the program's hidden string table. The real table hides the program's strings;
// this one never holds them: each id answers with a placeholder, the id itself as text.
internal static class StringTable
{
    public static string ei(int id)
    {
        return id.ToString();
    }
}
