/*
 * A shape made of rings, laid out like PolyLine except that Write closes each part by repeating
 * its first point after its last. The stored parts hold only the distinct points. GetNumPoints,
 * the part start indices and GetContentLength all add one point per part so that they match what
 * Write emits.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zennotia.CalApp.Common.Shapefile
{
	public class Polygon: Shape
	{
		public static ShapeType Type = ShapeType.Polygon;

		private List<List<Pair>> parts;

        public List<List<Pair>> Parts
        {
            get 
            {
                if (parts == null)
                {
                    parts = new List<List<Pair>>();
                }
                return parts;
            }
            set { parts = value; }
        }
		public Polygon()
		{
		}

		public override bool AddPoint(double x, double y)
		{
			List<Pair> curPart;
			if (Parts.Count == 0)
			{
				curPart = new List<Pair>();
				Parts.Add(curPart);
			}
			else
				curPart = Parts[Parts.Count - 1];
			curPart.Add(new Pair(x, y));
			return true;
		}

		public override Box GetBoundingBox()
		{
			// The repeated first point is already in its part, so bounds computed from the stored
			// points are the same as bounds over the written points.
			Box box = new Box();
			foreach (List<Pair> part in Parts)
			{
				foreach (Pair pair in part)
				{
					box.Union(pair);
				}
			}
			return box;
		}

		public override int GetContentLength()
		{
			return (44 + 4 * Parts.Count + GetNumPoints() * 16);
		}

		public override ShapeType GetShapeType()
		{
			return Type;
		}

		public override void Write(BinaryWriter writer)
		{
			writer.Write((int)Type);

			GetBoundingBox().WriteXY(writer);

			writer.Write(Parts.Count);
			writer.Write(GetNumPoints());

			// E.g. parts of 3 and 4 stored points write indices 0 and 4, 9 points in all, and a
			// content length of 44 + 8 + 144 = 196 bytes.
			int ix = 0;
			foreach (List<Pair> part in Parts)
			{
				writer.Write(ix);
                // one more point that is the first point of the part
				ix += part.Count + 1;
			}
			foreach (List<Pair> part in Parts)
			{
				foreach (Pair pair in part)
				{
				    pair.Write(writer);
				}
                part[0].Write(writer);
			}
		}

        public int GetNumPoints()
        {
            int count = 0;
            foreach (List<Pair> part in Parts)
            {
                // one more point that is the first point of the part
                count += part.Count+1;
            }
            return count;
        }
	}
}
