/*
 * Shapefile layer (001): a two-point layer saved as .shp/.shx/.dbf, checked against the format's
 * header fields (file code 9994, lengths in 16-bit words, index offsets pointing at the records).
 */
using System;
using System.IO;
using Zennotia.CalApp.Common.Shapefile;
using Xunit;

namespace MyVScan.Tests
{
    public class CommonShapefileTests
    {
        /// <summary>
        /// Reads a big-endian 32-bit integer at index i. The shapefile stores the file code, file
        /// length and record headers this way, while the version, shape type and coordinates are
        /// little-endian and are read with BitConverter.
        /// </summary>
        static int BE(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

        [Fact]
        public void LayerSaveWritesShpShxDbf()
        {
            string dir = Path.Combine(Path.GetTempPath(), "shp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);

            Layer layer = new Layer { Name = "cables", Type = ShapeType.Point };
            layer.AddAttributeColumn("CableName", DBFDataType.String);
            layer.AddAttributeColumn("Depth", DBFDataType.Number);
            layer.AddShape();
            layer.AddPoint(121.5, 25.0);
            layer.AddAttributeRow();
            layer.SetAttributeString("CableName", "A1");
            layer.SetAttributeInt("Depth", 120);
            layer.AddShape();
            layer.AddPoint(121.75, 25.25);
            layer.AddAttributeRow();
            layer.SetAttributeString("CableName", "B2");
            layer.SetAttributeInt("Depth", 80);
            Assert.False(layer.AddShape(new PolyLine()));   // wrong shape type is refused
            Assert.True(layer.Save(dir));

            byte[] shp = File.ReadAllBytes(Path.Combine(dir, "cables.shp"));
            byte[] shx = File.ReadAllBytes(Path.Combine(dir, "cables.shx"));
            byte[] dbf = File.ReadAllBytes(Path.Combine(dir, "cables.dbf"));
            Directory.Delete(dir, true);

            foreach (byte[] f in new[] { shp, shx })
            {
                Assert.Equal(9994, BE(f, 0));
                Assert.Equal(f.Length / 2, BE(f, 24));          // file length in words
                Assert.Equal(1000, BitConverter.ToInt32(f, 28));
                Assert.Equal(1, BitConverter.ToInt32(f, 32));    // Point
                // Bytes 36 to 67 of both headers hold the bounding box as Xmin, Ymin, Xmax, Ymax,
                // which here are the first and the second point.
                Assert.Equal(new[] { 121.5, 25.0, 121.75, 25.25 },
                    new[] { BitConverter.ToDouble(f, 36), BitConverter.ToDouble(f, 44), BitConverter.ToDouble(f, 52), BitConverter.ToDouble(f, 60) });
            }
            // After the 100-byte header, each point record is an 8-byte header plus 20 bytes of
            // content (type, X, Y), and each index entry is 8 bytes.
            Assert.Equal(100 + 2 * 28, shp.Length);
            Assert.Equal(100 + 2 * 8, shx.Length);
            for (int i = 0; i < 2; i++)
            {
                // Index offsets count 16-bit words, so doubling gives the record's byte position
                // in the .shp file; a content length of 10 words is those 20 bytes.
                int offset = BE(shx, 100 + 8 * i) * 2;
                Assert.Equal(10, BE(shx, 104 + 8 * i));          // content length in words
                Assert.Equal(i + 1, BE(shp, offset));             // record number
                Assert.Equal(10, BE(shp, offset + 4));
                Assert.Equal(1, BitConverter.ToInt32(shp, offset + 8));
            }
            // The second record starts at 100 + 28 = 128, and X follows its 8-byte header and
            // 4-byte type.
            Assert.Equal(121.75, BitConverter.ToDouble(shp, 128 + 12));

            Assert.Equal(3, dbf[0]);
            Assert.Equal(2, BitConverter.ToInt32(dbf, 4));       // records
            // The header length is 32 bytes plus one 32-byte descriptor per column plus the 0x0D
            // terminator, 97 in all. The record length is the deletion flag plus the column widths
            // 253 and 11.
            Assert.Equal(33 + 2 * 32, BitConverter.ToUInt16(dbf, 8));
            Assert.Equal(1 + 253 + 11, BitConverter.ToUInt16(dbf, 10));
            // Column names are null-padded to 11 bytes and followed by the type letter.
            Assert.Equal("CableName\0\0C", System.Text.Encoding.ASCII.GetString(dbf, 32, 12));
            Assert.Equal(0x0D, dbf[96]);
            Assert.Equal(97 + 2 * 265, dbf.Length);
            string record = System.Text.Encoding.ASCII.GetString(dbf, 97, 265);
            // Each record starts with a space flag. Text is left-aligned and space-padded to 253,
            // and the number is right-aligned in 11.
            Assert.Equal(" A1" + new string(' ', 251) + "        120", record);
        }
    }
}
