/*
 * Serializes a Rules document holding one tripwire rule with XmlSerializer, reads it back, and
 * checks that the link attributes, the derived event, filter and response types, and their values
 * survive. It then checks SizeChangeFilter.CompareTo on rounded ratios, name prefixes, a different
 * filter type and null.
 */
using System.IO;
using System.Xml.Serialization;
using NorreVio.Types;
using Xunit;

namespace Tests.NorreVioTypes
{
    public class RulesXmlTests
    {
        [Fact]
        public void RulesDocumentRoundTrips()
        {
            var view = new ViewInfo { ID = "v1", Name = "Gate" };
            // Only the href is set, yet the serialized element still carries xlink:type="simple",
            // and that value reads back into XLinkType.
            view.XLinkHref = "/views/v1";
            var rule = new Rule { ID = "r1", Name = "Crossing", IsActive = true, ViewInfo = view };
            // Enum arguments come back as strings ("Human", "LeftToRight"), and the first RectF
            // given to MinimumSizeFilter reads back as NearRectangle.
            rule.EventDefinition = new TripwireEventDefinition(new[] { Classifications.Human }, TripwireDirection.LeftToRight,
                new[] { new PointF { X = 0.1f, Y = 0.5f }, new PointF { X = 0.9f, Y = 0.5f } },
                new Filter[] { new MinimumSizeFilter(new RectF { Width = 0.05f, Height = 0.1f }, new RectF { X = 0.5f }), new SizeChangeFilter(1.5f) });
            rule.ResponseDefinition = new SimpleMessageResponse("crossed", new[] { new KeyValueStringPair { Key = "zone", Value = "gate" } });
            var ser = new XmlSerializer(typeof(Rules));
            var w = new StringWriter();
            ser.Serialize(w, new Rules { All = new[] { rule } });
            Assert.Contains("<ViewInfo xlink:type=\"simple\" xlink:href=\"/views/v1\">", w.ToString());

            var back = ((Rules)ser.Deserialize(new StringReader(w.ToString()))).All[0];
            Assert.Equal("/views/v1", back.ViewInfo.XLinkHref);
            Assert.Equal("simple", back.ViewInfo.XLinkType);
            // The base-typed properties must resolve to their derived classes on read, or these
            // IsType checks fail.
            var trip = Assert.IsType<TripwireEventDefinition>(back.EventDefinition);
            Assert.Equal(new[] { "Human" }, trip.Classifications);
            Assert.Equal("LeftToRight", trip.TripwireDirection);
            Assert.Equal(0.9f, trip.Points[1].X);
            Assert.Equal(0.1f, Assert.IsType<MinimumSizeFilter>(trip.Filters[0]).NearRectangle.Height);
            Assert.Equal(1.5f, Assert.IsType<SizeChangeFilter>(trip.Filters[1]).MaxSizeChangeRatio);
            var response = Assert.IsType<SimpleMessageResponse>(back.ResponseDefinition);
            Assert.Equal("gate", response.CustomResponseFields[0].Value);
        }

        [Fact]
        public void SizeChangeFilterReportsRoundedRatioTypeAndNullDifferences()
        {
            var filter = new SizeChangeFilter(1.5f);
            Assert.True(filter.CompareTo(new SizeChangeFilter(1.5f), "Filter").ObjectsAreEqual);
            // 1.5234 rounds to the one decimal of 1.5, so the two count as equal; 1.6 does not.
            Assert.True(filter.CompareTo(new SizeChangeFilter(1.5234f), "Filter").ObjectsAreEqual);
            Assert.Equal("Filter.MaxSizeChangeRatio", filter.CompareTo(new SizeChangeFilter(1.6f), "Filter").Discrepencies[0].Name);
            // The prefix is joined with a dot only when it is non-empty.
            Assert.Equal("MaxSizeChangeRatio", filter.CompareTo(new SizeChangeFilter(1.6f), "").Discrepencies[0].Name);
            Assert.False(filter.CompareTo(new MaximumSizeFilter(), "Filter").ObjectsAreEqual);
            // A null comparand is reported with the text "null" as its value.
            Assert.Equal("null", filter.CompareTo(null, "Filter").Discrepencies[0].Object2Value);
        }
    }
}
