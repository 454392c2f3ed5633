/*
 * Tests three things: reading an image from a small Part 10 file built in memory, the copy
 * returned by ImageReset, and the SeriesNode copy constructor.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace ValdaRix.Viewer.Database.Tests
{
    public class ImageTests
    {
        /// <summary>
        /// Group 0002 holds only the transfer syntax element. The reader ends the meta group at the
        /// first group 0008 element and then requires explicit VR little endian.
        /// </summary>
        private static byte[] Part10File()
        {
            MemoryStream file = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write(new byte[128]);
            writer.Write(Encoding.ASCII.GetBytes("DICM"));
            Element(writer, 0x0002, 0x0010, "UI", "1.2.840.10008.1.2.1");
            Element(writer, 0x0008, 0x0018, "UI", "1.2.3.5.1.1");
            Element(writer, 0x0010, 0x0010, "PN", "Doe^John");
            Element(writer, 0x0020, 0x000D, "UI", "1.2.3.5");
            Element(writer, 0x0020, 0x000E, "UI", "1.2.3.5.1");
            return file.ToArray();
        }

        private static void Element(BinaryWriter writer, ushort group, ushort element, string vr, string value)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(value.Length % 2 == 0 ? value : value + (vr == "UI" ? "\0" : " "));
            writer.Write(group);
            writer.Write(element);
            writer.Write(Encoding.ASCII.GetBytes(vr));
            // The length is written as two bytes, the short form that UI and PN use.
            writer.Write((ushort)bytes.Length);
            writer.Write(bytes);
        }

        [Fact]
        public void ImageFromPart10File()
        {
            string path = Path.Combine(Path.GetTempPath(), "valdarix-test.dcm");
            File.WriteAllBytes(path, Part10File());
            RALNEZODicomImage image = new RALNEZODicomImage(path);
            Assert.Equal("Doe, John", image.FormattedName);
            Assert.Equal(path, image.InstancePath);
            Assert.Equal("1.2.3.5 1.2.3.5.1 1.2.3.5.1.1", String.Format("{0} {1} {2}", image.StudyUID, image.SeriesUID, image.InstanceUID));
            // An image read from a stream has no file behind it, so the test expects InstancePath
            // to be empty.
            Assert.Equal("", new RALNEZODicomImage(new MemoryStream(Part10File())).InstancePath);
            // Two hundred zero bytes have no DICM marker at offset 128, so construction is
            // expected to throw.
            Assert.ThrowsAny<Exception>(() => new RALNEZODicomImage(new byte[200]));
        }

        [Fact]
        public void ImageResetCarriesTheViewerState()
        {
            RALNEZODicomImage image = new RALNEZODicomImage(Part10File());
            image.Area = new RectangleF(1, 2, 3, 4);
            image.SeriesTag = new SeriesNode(0, 1, "1.2.3.5.1", "1", 0);
            image.WindowLevelTable.Add(new WindowLevel(400, 40));
            image.NeedsReset = true;
            RALNEZODicomImage reset = image.ImageReset();
            // The test expects a new object that copies Area, shares the series tag, window-level
            // table and presentation states, and has NeedsReset cleared.
            Assert.NotSame(image, reset);
            Assert.Equal(image.Area, reset.Area);
            Assert.Same(image.SeriesTag, reset.SeriesTag);
            Assert.Same(image.WindowLevelTable, reset.WindowLevelTable);
            Assert.Same(image.GSPresentationStates, reset.GSPresentationStates);
            Assert.False(reset.NeedsReset);
            Assert.Equal("Doe, John", reset.FormattedName);
        }

        [Fact]
        public void SeriesNodeCopyKeepsPlaceButNotView()
        {
            SeriesNode node = new SeriesNode(2, 10, "1.2.3.5.1", "5", 1);
            node.CurrentImage = 4;
            node.SeriesZoom = 2.0f;
            node.ImageRows = 3;
            node.SelectionList.Add(3, 3);
            SeriesNode copy = new SeriesNode(node);
            // Position, count, UID, number, current image and index carry over. Zoom, image rows
            // and selection are expected back at 1.0, 1 and empty.
            Assert.Equal("2 10 1.2.3.5.1 5 4 1", String.Format("{0} {1} {2} {3} {4} {5}", copy.SeriesPos, copy.ImageCount, copy.SeriesUID, copy.SeriesNumber, copy.CurrentImage, copy.SeriesIndex));
            Assert.Equal(1.0f, copy.SeriesZoom);
            Assert.Equal(1, copy.ImageRows);
            Assert.Empty(copy.SelectionList);
        }
    }
}
