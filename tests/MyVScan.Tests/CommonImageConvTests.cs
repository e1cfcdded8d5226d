/*
 * 1-bpp image conversion (001) as the splash upload uses it: a dithered black-and-white picture
 * copied into a 240x400 one-bit bitmap, white pixels as set bits, leftmost pixel in the top bit.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Zennotia.CalApp.Common;
using Xunit;

namespace MyVScan.Tests
{
    public class CommonImageConvTests
    {
        [Fact]
        public void Conv1bppSetsTheBitsOfWhitePixels()
        {
            Bitmap src = new Bitmap(10, 2, PixelFormat.Format32bppArgb);
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 10; x++)
                    src.SetPixel(x, y, Color.FromArgb(0, 0, 0));
            src.SetPixel(0, 0, Color.FromArgb(255, 255, 255));
            src.SetPixel(9, 0, Color.FromArgb(255, 255, 255));
            src.SetPixel(3, 1, Color.FromArgb(255, 255, 255));
            src.SetPixel(1, 0, Color.FromArgb(128, 128, 128));     // not white: stays black
            Bitmap dst = new Bitmap(240, 400, PixelFormat.Format1bppIndexed);

            ImageConv.Conv1bpp(ref dst, src);

            BitmapData data = dst.LockBits(new Rectangle(0, 0, 240, 400), ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);
            byte[] bits = new byte[data.Stride * 400];
            Marshal.Copy(data.Scan0, bits, 0, bits.Length);
            byte[] expected = new byte[bits.Length];
            expected[0] = 0x80;
            expected[1] = 0x40;
            expected[data.Stride] = 0x10;
            dst.UnlockBits(data);

            Assert.Equal(expected, bits);
            Assert.Equal(Color.White.ToArgb(), dst.Palette.Entries[1].ToArgb());
        }
    }
}
