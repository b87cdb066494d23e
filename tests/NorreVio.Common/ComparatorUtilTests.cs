/*
 * Checks the rounding comparison of floats, and how ComparatorResult gathers discrepancies from a
 * nested result and prints them.
 */
using NorreVio.Common;
using Xunit;

namespace Tests.NorreVioCommon
{
    public class ComparatorUtilTests
    {
        [Fact]
        public void AreEqualWhenRoundedRoundsTheLongerValueToTheShorter()
        {
            // 1.23456 rounds to the two decimals of 1.23; 2.4 rounds to no decimals, giving 2;
            // 1.26 rounds to one decimal, giving 1.3, not 1.2; with equal decimals, 1.24 and 1.23
            // stay unequal.
            Assert.True(ComparatorUtil.AreEqualWhenRounded(1.23456f, 1.23f));
            Assert.True(ComparatorUtil.AreEqualWhenRounded(2f, 2.4f));
            Assert.False(ComparatorUtil.AreEqualWhenRounded(1.2f, 1.26f));
            Assert.False(ComparatorUtil.AreEqualWhenRounded(1.24f, 1.23f));
        }

        [Fact]
        public void ResultCollectsAndReportsDiscrepencies()
        {
            var inner = new ComparatorResult();
            Assert.True(inner.ObjectsAreEqual);
            Assert.Equal("ComparatorResult has 0 discrepencies.\r\n", inner.ToString());
            // The null type and value print as empty text after their labels in ToString.
            inner.AddDiscrepency("Rule.Ratio", typeof(float), null, 1.5f, null);
            var outer = new ComparatorResult();
            // The outer result starts out equal and becomes unequal only through the discrepancy
            // it takes from the inner one.
            outer.IncludeResult(inner);
            Assert.False(outer.ObjectsAreEqual);
            Assert.Equal("ComparatorResult has 1 discrepencies.\r\nName:Rule.Ratio\r\n  Obj1Type:System.Single\r\n"
                + "  Obj2Type:\r\n  Obj1Value:1.5\r\n  Obj2Value:\r\n", outer.ToString());
        }
    }
}
