// Part of the DicomObjects stand-in (the DicomObjects library is served by no package registry
// here): reads a DICOM Part 10 file in explicit VR little endian into a data set.
using System;
using System.IO;
using System.Text;

namespace DicomObjects
{
    /// <summary>
    /// Reads the 128-byte preamble, "DICM", the file meta group and the data set. Text values
    /// become strings with their padding trimmed; other values keep their bytes; elements of
    /// undefined length are skipped.
    /// </summary>
    internal static class Part10Reader
    {
        private const string ExplicitVRLittleEndian = "1.2.840.10008.1.2.1";
        private const uint UndefinedLength = 0xFFFFFFFF;
        private static readonly string[] LongVRs = { "OB", "OD", "OF", "OL", "OV", "OW", "SQ", "SV", "UC", "UN", "UR", "UT", "UV" };
        private static readonly string[] TextVRs = { "AE", "AS", "CS", "DA", "DS", "DT", "IS", "LO", "LT", "PN", "SH", "ST", "TM", "UC", "UI", "UR", "UT" };

        public static DicomDataSet Read(Stream stream)
        {
            MemoryStream buffer = new MemoryStream();
            stream.CopyTo(buffer);
            buffer.Position = 0;
            BinaryReader reader = new BinaryReader(buffer);
            byte[] prefix = reader.ReadBytes(132);
            if (prefix.Length < 132 || Encoding.ASCII.GetString(prefix, 128, 4) != "DICM")
            {
                throw new InvalidDataException("Not a DICOM Part 10 file: no DICM prefix");
            }
            DicomDataSet dataSet = new DicomDataSet();
            ReadElements(reader, dataSet, true);
            string syntax = dataSet.GetText(0x0002, 0x0010);
            if (syntax != ExplicitVRLittleEndian)
            {
                throw new NotSupportedException(String.Format("Transfer syntax {0} is not supported", syntax));
            }
            ReadElements(reader, dataSet, false);
            return dataSet;
        }

        /// <summary>
        /// Reads elements to the end of the data, or, for the meta group, up to the first element
        /// of another group.
        /// </summary>
        private static void ReadElements(BinaryReader reader, DicomDataSet dataSet, bool metaGroupOnly)
        {
            Stream stream = reader.BaseStream;
            while (stream.Position < stream.Length)
            {
                ushort group = reader.ReadUInt16();
                if (metaGroupOnly && group != 0x0002)
                {
                    stream.Position -= 2;
                    return;
                }
                ushort element = reader.ReadUInt16();
                string vr;
                uint length = ReadHeader(reader, out vr);
                if (length == UndefinedLength)
                {
                    SkipToDelimiter(reader);
                    continue;
                }
                byte[] value = reader.ReadBytes((int)length);
                if (value.Length < length)
                {
                    throw new EndOfStreamException("DICOM element runs past the end of the data");
                }
                if (Array.IndexOf(TextVRs, vr) >= 0)
                {
                    dataSet.Add(group, element, Encoding.ASCII.GetString(value).Trim(' ', '\0'));
                }
                else
                {
                    dataSet.Add(group, element, value);
                }
            }
        }

        /// <summary>
        /// Reads an explicit VR and the value length that follows it.
        /// </summary>
        private static uint ReadHeader(BinaryReader reader, out string vr)
        {
            vr = Encoding.ASCII.GetString(reader.ReadBytes(2));
            if (Array.IndexOf(LongVRs, vr) >= 0)
            {
                reader.ReadUInt16();
                return reader.ReadUInt32();
            }
            return reader.ReadUInt16();
        }

        /// <summary>
        /// Skips the items and elements of a value of undefined length, nested ones included, up
        /// to its delimitation item.
        /// </summary>
        private static void SkipToDelimiter(BinaryReader reader)
        {
            while (true)
            {
                ushort group = reader.ReadUInt16();
                ushort element = reader.ReadUInt16();
                uint length;
                if (group == 0xFFFE)
                {
                    length = reader.ReadUInt32();
                    if (element != 0xE000)
                    {
                        return;
                    }
                }
                else
                {
                    string vr;
                    length = ReadHeader(reader, out vr);
                }
                if (length == UndefinedLength)
                {
                    SkipToDelimiter(reader);
                }
                else
                {
                    reader.BaseStream.Seek(length, SeekOrigin.Current);
                }
            }
        }
    }
}
