/*
 * Keeps an axis-aligned rectangle as minimum and maximum X and Y, and grows it with Union to take
 * in points or other boxes. The default constructor starts the box inverted (minimums at
 * double.MaxValue, maximums at double.MinValue), so the first Union sets all four edges.
 * ComputeBound folds a list of points or shapes into one box this way. WriteXY then writes the
 * edges out as four doubles.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace Zennotia.CalApp.Common.Shapefile
{
    /// <summary>
    /// 这是一个平面的矩形，用于描述某物体所占据的平面矩形范围
    /// </summary>
    public class Box
    {
        public double XMin;
        public double XMax;
        public double YMin;
        public double YMax;

        /// <summary>
        /// An empty box: Union with the point (3, 5) gives XMin = XMax = 3 and YMin = YMax = 5.
        /// ComputeBound on an empty list returns this inverted box unchanged.
        /// </summary>
        public Box()
        {
            XMin = double.MaxValue;
            YMin = double.MaxValue;
            XMax = double.MinValue;
            YMax = double.MinValue;
        }

        /// <summary>
        /// Arguments come maximum first (xmax, xmin, ymax, ymin), which is not the order WriteXY
        /// uses.
        /// </summary>
        public Box(double xmax, double xmin, double ymax, double ymin)
        {
            XMax = xmax;
            XMin = xmin;
            YMax = ymax;
            YMin = ymin;
        }

        public Box(Pair p)
        {
            XMax = p.X;
            XMin = p.X;
            YMax = p.Y;
            YMin = p.Y;
        }

        public Box(Box other)
        {
            XMax = other.XMax;
            XMin = other.XMin;
            YMax = other.YMax;
            YMin = other.YMin;
        }

        public void Union(Box other)
        {
            XMax = Math.Max(XMax, other.XMax);
            YMax = Math.Max(YMax, other.YMax);
            XMin = Math.Min(XMin, other.XMin);
            YMin = Math.Min(YMin, other.YMin);
        }

        public void Union(Pair p)
        {
            XMax = Math.Max(XMax, p.X);
            YMax = Math.Max(YMax, p.Y);
            XMin = Math.Min(XMin, p.X);
            YMin = Math.Min(YMin, p.Y);
        }

        public static Box ComputeBound(List<Pair> points)
        {
            Box bound = new Box();
            foreach (Pair p in points)
            {
                bound.Union(p);
            }
            return bound;
        }

        public static Box ComputeBound(List<Shape> shapes)
        {
            Box bound = new Box();
            foreach (Shape s in shapes)
            {
                bound.Union(s.GetBoundingBox());
            }
            return bound;
        }

        /// <summary>
        /// Writes XMin, YMin, XMax, YMax in that order, each as an 8-byte little-endian double, 32
        /// bytes in all.
        /// </summary>
        public void WriteXY(BinaryWriter writer)
        {
            writer.Write(XMin);
            writer.Write(YMin);
            writer.Write(XMax);
            writer.Write(YMax);
        }
    }
}
