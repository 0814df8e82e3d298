using System.Drawing;

/// <summary>
/// The forms' images. The artwork is missing: each is a blank placeholder.
/// </summary>
internal static class o
{
    public static Image fl()
    {
        return new Bitmap(64, 64);
    }

    public static object ff()
    {
        return new Bitmap(16, 16);
    }

    public static object fi()
    {
        return new Bitmap(16, 16);
    }
}
