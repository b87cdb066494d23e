/*
 * Round-trips analytics-service documents through XmlSerializer and checks the text forms their
 * properties produce: UTC expiry dates, 0x-prefixed hex channel type IDs, and CPU figures.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using AldeVex.AnalyticsService.Types;
using Xunit;

namespace Tests.AnalyticsServiceTypes
{
    public class AnalyticsServiceXmlTests
    {
        /// <summary>
        /// Serializes to a string and reads it back, so a property passes only if its getter and
        /// setter agree on the text.
        /// </summary>
        static T RoundTrip<T>(T doc)
        {
            var ser = new XmlSerializer(typeof(T));
            var w = new StringWriter();
            ser.Serialize(w, doc);
            return (T)ser.Deserialize(new StringReader(w.ToString()));
        }

        [Fact]
        public void KeyPackRoundTripsItsUtcExpiryAndLicences()
        {
            var pack = new KeyPack(new DateTime(2030, 12, 31, 23, 59, 59, 500, DateTimeKind.Utc), 16,
                new[] { new License("Tripwire", 8), new License("Counting", 4) });
            var back = RoundTrip(pack);
            // The UTC expiry is kept as ISO 8601 text with milliseconds and a Z suffix.
            Assert.Equal("2030-12-31T23:59:59.500Z", back.ExpirationDate);
            Assert.Equal(16, back.MaximumAllowed);
            Assert.Equal("Counting", back.Licenses[1].Name);
            Assert.Equal(4, back.Licenses[1].Number);
        }

        [Fact]
        public void ChannelTypeIdsAreWrittenAndReadAsHexWithPrefix()
        {
            var id = new Guid("0123456789abcdef0123456789abcdef");
            var type = new ChannelType(id, "Tripwire");
            Assert.Equal("0x0123456789abcdef0123456789abcdef", type.ID);
            var back = RoundTrip(new ChannelTypeList(new[] { type, new ChannelType { ID = "0xnothex" } }));
            // An ID that is not valid hex reads back as Guid.Empty.
            Assert.Equal(new[] { id, Guid.Empty }, back.ChannelIDs);
            Assert.Equal("Tripwire", back.ChannelTypes[0].AnalyticsType);
        }

        [Fact]
        public void CpuIsWrittenWithTwoDecimalsAndBadTextKeepsTheLastReading()
        {
            var machine = new MachineResourceData { CPUValue = 5.5f };
            // The value is written with two integer digits and two decimals, so 5.5 becomes
            // "05.50".
            Assert.Equal("05.50", machine.CPU);
            machine.CPU = "busy";
            // Text that does not parse leaves the previous value in place.
            Assert.Equal(5.5f, machine.CPUValue);
            var channel = new ChannelResourceData();
            Assert.Equal("", channel.CPU);
            // CPUTime stays null until SetCPUTime; after 90 s it reads "00:01:30".
            Assert.Null(channel.CPUTime);
            channel.SetCPUTime(TimeSpan.FromSeconds(90));
            Assert.Equal("00:01:30", channel.CPUTime);
        }
    }
}
