/*
 * Encodes an image as PNG into a memory stream and returns the bytes copied out by ToArray before
 * the stream is disposed.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace TordaBex.Utilities {
    public static class ImageUtil {
        public static byte[] ImageToBytes(Image image) {
            using (MemoryStream stream = new MemoryStream()) {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
