/*
 * Holds a System.Drawing.Color as four int components so XmlSerializer writes A, R, G and B as
 * plain values. The Color property is excluded from XML and converts to and from those fields.
 */
using System;
using System.Xml.Serialization;

namespace Zennotia.CalApp.Common.XML
{
    [Serializable()]
    public class ColorWrapper
    {
        private int a;
        private int r;
        private int g;
        private int b;

        public int A
        {
            get { return a; } set { a = value; }
        }
        public int R
        {
            get { return r; }
            set { r = value; }
        }
        public int G
        {
            get { return g; }
            set { g = value; }
        }
        public int B
        {
            get { return b; }
            set { b = value; }
        }

        [XmlIgnore()]
        public System.Drawing.Color Color
        {
            set
            {
                a = value.A;
                r = value.R;
                g = value.G;
                b = value.B;
            }
            get
            {
                // FromArgb throws ArgumentException if any component read back from XML lies
                // outside 0 to 255.
                return System.Drawing.Color.FromArgb(a, r, g, b); ;
            }
        }

        public ColorWrapper()
        {
        }

        public ColorWrapper(System.Drawing.Color c)
        {
            this.Color = c;
        }

    }
}
