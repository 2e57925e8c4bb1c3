/*
 * Writes a resized copy of an image file in the given format, either stretched to the exact size
 * or fitted inside it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ElFinder.Connector.Utils
{
    public static class ImageUtils
    {
        public static void Resize(string source, string destination, int width, int height, ImageFormat format, bool keepProportions)
        {
            // The using block releases the file lock that Image.FromFile holds on the source.
            using (Image image = Image.FromFile(source))
            {
                if (keepProportions)
                {
                    // The smaller ratio fits the box: 100x40 into 50x50 gives min(0.5, 1.25) =
                    // 0.5, so the result is 50x20.
                    double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
                    width = (int)Math.Round(image.Width * scale);
                    height = (int)Math.Round(image.Height * scale);
                }
                using (Bitmap thumbnail = new Bitmap(image, width, height))
                {
                    thumbnail.Save(destination, format);
                }
            }
        }
    }
}
