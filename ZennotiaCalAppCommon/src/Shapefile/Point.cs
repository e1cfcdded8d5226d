/*
 * A shape with a single location; its record content is the type code followed by X and Y, 4 + 8 +
 * 8 = 20 bytes, as GetContentLength reports.
 */
using System;
using System.IO;

namespace Zennotia.CalApp.Common.Shapefile
{
	public class Point: Shape
	{
		public static ShapeType Type = ShapeType.Point;

		public Pair Location;

		public Point()
		{
		}

		public Point(double x, double y)
		{
			Location = new Pair(x, y);
		}

		public override Box GetBoundingBox()
		{
            return new Box(Location);
		}

		public override int GetContentLength()
		{
			return 20;
		}

		public override void Write(BinaryWriter writer)
		{
			writer.Write((int)Type);
			writer.Write(Location.X);
			writer.Write(Location.Y);
		}

		public override ShapeType GetShapeType()
		{
			return Type;
		}

		/// <summary>
		/// Replaces the location rather than adding to it; Location is set only here or by the
		/// two-argument constructor.
		/// </summary>
		public override bool AddPoint(double x, double y)
		{
			Location = new Pair(x, y);
			return true;
		}
	}
}
