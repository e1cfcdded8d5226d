/*
 * Text formats of 001: VT100 escape bytes, the XSLT extension functions in a transform, enum
 * descriptions and the colour XML round trip.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using Zennotia.CalApp.Common;
using Zennotia.CalApp.Common.Shapefile;
using Zennotia.CalApp.Common.XML;
using Xunit;

namespace MyVScan.Tests
{
    public class CommonFormatTests
    {
        [Fact]
        public void VT100WritesEscapeSequences()
        {
            MemoryStream stream = new MemoryStream();
            VT100 terminal = new VT100(stream);
            terminal.SaveAttribute();
            terminal.SetFont(VT100.FontAttribute.Bold | VT100.FontAttribute.Underline);
            terminal.SetForegroundColor(VT100.ColorSet.Blue);
            terminal.PutString("hi", 2, 5);
            terminal.NextLine();
            terminal.RestoreAttribute();
            terminal.ResetDevice();

            const string esc = "\u001B";
            // Trace: save gives ESC 7, each font flag gets its own sequence with bold before
            // underline, and blue foreground is ESC[34m. PutString moves the cursor with row then
            // column (2;5H) before the text. NextLine gives ESC E, restore ESC 8 and reset ESC c.
            Assert.Equal(esc + "7" + esc + "[1m" + esc + "[4m" + esc + "[34m" + esc + "[2;5Hhi" + esc + "E" + esc + "8" + esc + "c",
                Encoding.ASCII.GetString(stream.ToArray()));
        }

        [Fact]
        public void XsltTransformCallsTheExtensionFunctions()
        {
            XslCompiledTransform xslt = new XslCompiledTransform();
            // The z prefix has to name the namespace under which the argument list from
            // GetExtension holds its extension object, or the calls would not bind.
            xslt.Load(XmlReader.Create(new StringReader(
                "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:z='http://MyLocator.Zennotia.com/'>" +
                "<xsl:output method='text'/><xsl:template match='/unit'>" +
                "<xsl:value-of select='z:EscapeCSVString(@name)'/>,<xsl:value-of select=\"z:FormatNumber(@depth, '00000')\"/>," +
                "<xsl:value-of select='z:ARGB2ABGR(@color)'/>,<xsl:value-of select='z:ToUpperString(@id)'/>," +
                "<xsl:value-of select=\"z:FormatDateTime(@date, 'yyyyMMdd')\"/>" +
                "</xsl:template></xsl:stylesheet>")));
            StringWriter output = new StringWriter();
            xslt.Transform(XmlReader.Create(new StringReader("<unit name='Main &quot;A&quot;, east' depth='120' color='-16776961' id='vm100' date='2020-01-02'/>")),
                XSLTExtension.GetExtension(), output);

            // Trace: the name holds quotes and a comma, so it is wrapped in quotes and its inner
            // quotes are doubled. 120 is padded to 00120. -16776961 is 0xFF0000FF, opaque blue,
            // and swapping red and blue gives lowercase ffff0000. The id is upper-cased and the
            // date is rewritten by yyyyMMdd.
            Assert.Equal("\"Main \"\"A\"\", east\",00120,ffff0000,VM100,20200102", output.ToString());
        }

        /// <summary>
        /// Values arrive as object because attribute arguments must be constants, so each boxed
        /// enum is cast back to Enum. The rows expect separate long and short texts, one text
        /// serving as both, and a short text equal to the value's name.
        /// </summary>
        [Theory]
        [InlineData(DBFDataType.String, "C", "C")]
        [InlineData(EventID.TXLOG_SYS_POWER_ON, "System power on.", "power on")]
        [InlineData(MTConnectionState.Open, "The connection is open.", "Open")]
        [InlineData(TransmitterMode.Direct, "Direct", "Direct")]
        public void EnumDescriptionsFallBackToShortTextThenName(object value, string description, string shortDescription)
        {
            Assert.Equal(description, EnumDescription.GetDescription((Enum)value));
            Assert.Equal(shortDescription, EnumDescription.GetShortDescription((Enum)value));
        }

        [Fact]
        public void EnumDescriptionListsOnlyDescribedValuesOfAnEnum()
        {
            // The list is expected to start with Closed. A type that is not an enum is refused by
            // the constructor.
            Assert.Equal("The connection is closed.", new EnumDescription(typeof(MTConnectionState)).GetDescriptions()[0].LongDescription);
            Assert.Throws<ArgumentException>(() => new EnumDescription(typeof(int)));
        }

        [Fact]
        public void ColorWrapperRoundTripsThroughXml()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ColorWrapper));
            StringWriter xml = new StringWriter();
            serializer.Serialize(xml, new ColorWrapper(Color.FromArgb(10, 20, 30, 40)));

            // Color.FromArgb takes alpha, red, green and blue in that order, so green is 30 and is
            // written as an element of its own.
            Assert.Contains("<G>30</G>", xml.ToString());
            ColorWrapper back = (ColorWrapper)serializer.Deserialize(new StringReader(xml.ToString()));
            // The colours are compared by ToArgb because Color equality also compares name and
            // known-colour state, which a rebuilt colour need not share.
            Assert.Equal(Color.FromArgb(10, 20, 30, 40).ToArgb(), back.Color.ToArgb());
        }
    }
}
