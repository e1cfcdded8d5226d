/*
 * Base class for shape records: each subclass writes its own content, reports its content length
 * in bytes and its bounds, and accepts points. CreatShape returns a new empty Point, PolyLine or
 * Polygon, and null for any other type.
 */
using System.IO;

namespace Zennotia.CalApp.Common.Shapefile
{
	public abstract class Shape
	{
        public abstract void Write(BinaryWriter writer);
	
		public abstract int GetContentLength();

		public abstract Box GetBoundingBox();

		public abstract ShapeType GetShapeType();

		public abstract bool AddPoint(double x, double y);

		public static Shape CreatShape(ShapeType type)
		{
			if (type == ShapeType.Point)
				return new Point();
			else if (type == ShapeType.PolyLine)
				return new PolyLine();
			else if (type == ShapeType.Polygon)
				return new Polygon();
			else
				return null;
		}
	}
}
