using System.Collections.Generic;
using System.IO;

namespace Zennotia.CalApp.Common.Shapefile
{
	public class FileFormatSHP: FileFormat
	{
		public static byte[] FILE_CODE = { 0, 0, 0x27, 0x0A };
        public const int Version = 1000;
		public List<Shape> Shapes;
		public ShapeType Type;

		public override string Extension
		{
			get { return "shp"; }
		}

		public override string Description
		{
			get { return "ESRI Shapefile Main File"; }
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
			int[] contentLength=new int[Shapes.Count];
				
			byte[] pad= new byte[50];
			int  fileLength=50;
			int numShapes = Shapes.Count;

			for(int i=0; i<numShapes;i++)
			{
				Shape shape=Shapes[i];
				contentLength[i]=shape.GetContentLength()/2;
				fileLength+=4+contentLength[i];
			}

			for (int i=0; i<50; i++)
				pad[i]=0;
            Box b = Box.ComputeBound(Shapes);
			// write the file code
			writer.Write(FILE_CODE);
			writer.Write(pad, 0, 20);

			// write the file length in big endian byte order
			Utilities.WriteBigEndian(writer, fileLength);
			// write the version
			writer.Write(Version);
			// write the shape type
			writer.Write((int)Type);

			// write the shape bounds
			b.WriteXY(writer);
			// write Z,M bounds
			writer.Write(0.0);
			writer.Write(0.0);
			writer.Write(0.0);
			writer.Write(0.0);

			// write shapes
			for (int i = 0; i < numShapes; i++)
			{
				// record # is one based
				Utilities.WriteBigEndian(writer, i + 1);
				Utilities.WriteBigEndian(writer, contentLength[i]);
				Shapes[i].Write(writer);
			}
		}

  	}


}
