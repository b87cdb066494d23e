using SetupWizard;
using Xunit;

namespace Tests.Wizard
{
    public class ScanResultTests
    {
        [Fact]
        public void AfterARescanCheckingEveryNewRowChecksSelectAll()
        {
            var scan = new ScanResult();
            for (int i = 0; i < 3; i++) scan.ScanList.Add(new ScanResultData { IP = "10.0.0." + i });
            foreach (var row in scan.ScanList) row.Selected = true;
            Assert.True(scan.SelectAll);

            // the rescan button empties the list row by row, then the scan adds what it finds
            while (scan.ScanList.Count > 0) scan.ScanList.RemoveAt(0);
            scan.ScanList.Add(new ScanResultData { IP = "10.0.0.9" });
            scan.ScanList[0].Selected = true;
            Assert.True(scan.SelectAll);
        }
    }
}
