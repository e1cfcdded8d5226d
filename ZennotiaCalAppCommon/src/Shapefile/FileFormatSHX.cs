/*
 * Writes the shapefile index: a 100-byte header laid out like the main file's, then one 8-byte
 * entry per shape giving where that shape's record starts in the main file and how long its
 * content is. Offsets and lengths are big-endian counts of 16-bit words, computed from each
 * shape's GetContentLength in list order. Shapes and Type must therefore match the list used to
 * write the main file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zennotia.CalApp.Common.Shapefile
{
    public class FileFormatSHX:FileFormat
    {
        public static byte[] FILE_CODE = { 0, 0, 0x27, 0x0A };
        public const int Version = 1000;
        public List<Shape> Shapes;
        public ShapeType Type;

		public override string Extension
		{
			get { return "shx"; }
		}

		public override string Description
		{
			get { return "ESRI Shapefile Index File"; }
		}

		public override string MIMEType
		{
			get { return "application/octet-stream"; }
		}

		public override void BinaryDeserialize(BinaryReader reader)
		{
			throw new System.Exception("The method or operation is not implemented.");
		}

		public override void BinarySerialize(BinaryWriter writer)
		{
			byte[] pad = new byte[50];
			int numShapes = Shapes.Count;
			// E.g. three shapes give 50 + 12 = 62 words (124 bytes): 50 words of header plus 4
			// words per entry.
			int indexFileLength = 50 + 4 * numShapes;

            // initialize the padding
			for (int i = 0; i < 50; i++)
				pad[i] = 0;

            Box b = Box.ComputeBound(Shapes);
			// write the file code
			writer.Write(FILE_CODE);
			writer.Write(pad, 0, 20);

			// write the file length in big endian byte order
			Utilities.WriteBigEndian(writer, indexFileLength);

			writer.Write(Version);
			writer.Write((int)Type);
			// write the shape bounds
			b.WriteXY(writer);
			writer.Write(0.0);
			writer.Write(0.0);
			writer.Write(0.0);
			writer.Write(0.0);

			// Offsets start at word 50, just past the main file's header. Each record adds 4 words
			// of record header plus its content, so a Point (20 bytes, 10 words) moves the next
			// offset to 64.
			int accumulator = 50;

			// Now write the individual shapes.
			for (int i = 0; i < numShapes; i++)
			{
				int curShapeContentLength = Shapes[i].GetContentLength() / 2;

				Utilities.WriteBigEndian(writer, accumulator);
				Utilities.WriteBigEndian(writer, curShapeContentLength);

				accumulator += 4 + curShapeContentLength;
			}
		}
    }
}
