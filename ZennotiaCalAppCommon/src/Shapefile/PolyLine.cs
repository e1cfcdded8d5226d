/*
 * An open line of one or more parts. Parts holds lists of points and is created on first access.
 * Write emits the type, bounding box, part and point counts, each part's starting point index,
 * then all points in order. GetContentLength counts the same pieces, 44 + 4 per part + 16 per
 * point, and the main and index files turn that into word lengths.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zennotia.CalApp.Common.Shapefile
{
	public class PolyLine: Shape
	{
		public static ShapeType Type = ShapeType.PolyLine;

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

        public PolyLine()
		{
		}

		/// <summary>
		/// Points always go to the last part; a new part starts only when a list is added to Parts
		/// directly.
		/// </summary>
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

			// E.g. parts of 3 and 2 points write start indices 0 and 3.
			int ix = 0;
			foreach (List<Pair> part in Parts)
			{
				writer.Write(ix);
				ix += part.Count;
			}

			foreach (List<Pair> part in Parts)
			{
				foreach (Pair pair in part)
				{
					pair.Write(writer);
				}
			}

		}

        public int GetNumPoints()
        {
            int count = 0;
            foreach (List<Pair> part in Parts)
            {
                count += part.Count;
            }
            return count;
        }
	}
}
