/*
 * Converts a black-and-white picture into a one-bit-per-pixel bitmap. Indexed bitmaps take no
 * SetPixel, so the bits are built in a byte array, eight pixels to a byte with the leftmost pixel
 * in the most significant bit, and copied in through LockBits. A set bit selects palette entry 1,
 * white; every pixel the source does not mark white, or does not cover, stays black.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Zennotia.CalApp.Common
{
    public class ImageConv
    {
        /// <summary>
        /// dst must be a Format1bppIndexed bitmap; src is read with GetPixel. Neither is disposed.
        /// </summary>
        public static void Conv1bpp(ref Bitmap dst, Bitmap src)
        {
            BitmapData data = dst.LockBits(new Rectangle(0, 0, dst.Width, dst.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            byte[] bits = new byte[data.Stride * data.Height];
            int white = Color.White.ToArgb();

            for (int y = 0; y < src.Height && y < dst.Height; y++)
            {
                for (int x = 0; x < src.Width && x < dst.Width; x++)
                {
                    if (src.GetPixel(x, y).ToArgb() == white)
                    {
                        bits[y * data.Stride + (x >> 3)] |= (byte)(0x80 >> (x & 7));
                    }
                }
            }

            Marshal.Copy(bits, 0, data.Scan0, bits.Length);
            dst.UnlockBits(data);
        }
    }
}
