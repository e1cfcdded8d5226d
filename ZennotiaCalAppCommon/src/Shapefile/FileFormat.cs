/*
 * Base of the three shapefile parts: the geometry (shp), index (shx) and attribute (dbf) formats.
 * Each derived format names its extension and writes itself to a BinaryWriter. The named overload
 * runs that writer over memory and hands the bytes back as a BinaryFile called name.extension,
 * so a layer can be kept, sent or written to a directory as a set of files.
 */
using System.IO;

namespace Zennotia.CalApp.Common.Shapefile
{
    public abstract class FileFormat
    {
        public abstract string Extension { get; }

        public abstract string Description { get; }

        public abstract string MIMEType { get; }

        public abstract void BinarySerialize(BinaryWriter writer);

        public abstract void BinaryDeserialize(BinaryReader reader);

        /// <summary>
        /// Serializes into memory; the file is named name + "." + Extension, e.g. "roads.shp".
        /// </summary>
        public void BinarySerialize(string name, out BinaryFile file)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                BinarySerialize(writer);
                writer.Flush();
                file = new BinaryFile(name + "." + Extension);
                file.Content = stream.ToArray();
            }
        }
    }
}
