/*
 * An X,Y coordinate that Write emits as two little-endian doubles, 16 bytes in all.
 */
using System.IO;

namespace Zennotia.CalApp.Common.Shapefile
{
	public class Pair
	{
		public double X;
		public double Y;

		public Pair()
		{
			X = 0; Y = 0;
		}

		public Pair(double x, double y)
		{
			X = x;
			Y = y;
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(X);
			writer.Write(Y);
		}
	}
}
