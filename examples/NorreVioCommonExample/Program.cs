// Example for 011 NorreVio.Common: a rule setting compares itself with another copy through
// ISelfComparator, using ComparatorUtil's rounding rule, and reports the discrepencies found.
using System;
using NorreVio.Common;

class Threshold : ISelfComparator
{
    public string Name;
    public float Ratio;

    /// <summary>
    /// Casts obj2 to Threshold, so any other type throws InvalidCastException. Records one
    /// discrepancy per differing field under resultNameRoot plus the field name, for example
    /// Rule.Name.
    /// </summary>
    public ComparatorResult CompareTo(object obj2, string resultNameRoot)
    {
        var ret = new ComparatorResult();
        var other = (Threshold)obj2;
        if (Name != other.Name)
            ret.AddDiscrepency(resultNameRoot + ".Name", typeof(string), typeof(string), Name, other.Name);
        // Ratio uses ComparatorUtil's rounding rule rather than exact equality; the exit test
        // expects 0.333333 and 0.33 to count as equal.
        if (!ComparatorUtil.AreEqualWhenRounded(Ratio, other.Ratio))
            ret.AddDiscrepency(resultNameRoot + ".Ratio", typeof(float), typeof(float), Ratio, other.Ratio);
        return ret;
    }
}

static class Program
{
    static int Main()
    {
        var device = new Threshold { Name = "Door", Ratio = 0.333333f };
        var saved = new Threshold { Name = "Door", Ratio = 0.33f };
        var changed = new Threshold { Name = "Gate", Ratio = 0.5f };
        ComparatorResult same = device.CompareTo(saved, "Rule");
        var all = new ComparatorResult();
        all.IncludeResult(same);
        // all gathers both results. Against changed, both Name and Ratio differ, so with no
        // discrepancy from saved the exit test expects exactly 2.
        all.IncludeResult(device.CompareTo(changed, "Rule"));
        Console.WriteLine("device vs saved: " + same);
        Console.WriteLine("device vs changed: " + all);
        return same.ObjectsAreEqual && all.Discrepencies.Length == 2 ? 0 : 1;
    }
}
