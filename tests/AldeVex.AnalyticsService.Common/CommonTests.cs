/*
 * Unit tests for Helper's value and config-line parsing, for OVRGuid's string form of a Guid, and
 * for the fixed-capacity FIFO list.
 */
using System;
using System.IO;
using System.Text;
using AldeVex.AnalyticsService.Common;
using Xunit;

namespace Tests.AnalyticsServiceCommon
{
    public class CommonTests
    {
        [Fact]
        public void HelperParsesValuesAndConfigLines()
        {
            Assert.Equal(new[] { 640, 480 }, Helper.ReadInts(" 640 , 480", 2));
            // Fewer values than requested throws.
            Assert.Throws<Exception>(() => Helper.ReadDoubles("1.5,2", 3));
            Assert.True(Helper.ReadBool("TRUE"));
            Assert.Throws<Exception>(() => Helper.ReadBool("yes"));
            // The comment line and the empty line are skipped and the key/value line comes back
            // trimmed. The line without a colon throws, and end of input gives null.
            var file = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes("# port: 1\n\n port : 8080 \nbad\n")));
            Assert.Equal(new[] { "port", "8080" }, Helper.ReadLineFromFile(file));
            Assert.Throws<Exception>(() => Helper.ReadLineFromFile(file));
            Assert.Null(Helper.ReadLineFromFile(file));
        }

        [Fact]
        public void OVRGuidRoundTripsAndRejectsOtherForms()
        {
            Guid g = Guid.NewGuid();
            string s = OVRGuid.FromGuid(g);
            Assert.Equal(OVRGuid.SizeofOVRGuid, s.Length);
            Assert.Equal(g, OVRGuid.ToGuid(s));
            // Only the exact lowercase form round-trips; any other text gives Guid.Empty instead
            // of throwing.
            Assert.Equal(Guid.Empty, OVRGuid.ToGuid(s.ToUpper()));
            Assert.Equal(Guid.Empty, OVRGuid.ToGuid("0xnothex"));
        }

        [Fact]
        public void FifoDropsHeadAtCapacityAndIndexesFromHead()
        {
            var fifo = new RandomAccessFixedLengthFIFOList<int>(3);
            for (int i = 1; i <= 4; i++) fifo.PushBack(i);
            Assert.Equal(new[] { 2, 3, 4 }, fifo.ToArray());
            Assert.Equal(4, fifo[2]);
            // An index past the last item returns default(int), 0, rather than throwing.
            Assert.Equal(0, fifo[3]);
            Assert.Equal(2, fifo.PopFront());
            fifo.Remove(3);
            Assert.Equal(4, fifo.PeekHead());
            fifo.Clear();
            // An emptied list gives null, not an empty array.
            Assert.Null(fifo.ToArray());
        }
    }
}
