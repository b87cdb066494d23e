/*
 * ScheduleOptions is abstract, and its XmlInclude lets XmlSerializer read and write
 * RecurringWeeklyScheduleOptions wherever ScheduleOptions is the declared type. That subclass caps
 * the number of time blocks.
 */
using System.Xml.Serialization;

namespace NorreVio.Types {
  [XmlRoot(Namespace="http://www.vendor.example/schemas/norrevio")]
  [XmlInclude(typeof(RecurringWeeklyScheduleOptions))]
  public abstract class ScheduleOptions {
    protected ScheduleOptions() { }
  }

  [XmlRoot(Namespace = "http://www.vendor.example/schemas/norrevio")]
  public class RecurringWeeklyScheduleOptions : ScheduleOptions {
    public int MaxTimeBlocks;

    public RecurringWeeklyScheduleOptions() { }

    public RecurringWeeklyScheduleOptions(int maxBlocks) {
      MaxTimeBlocks = maxBlocks;
    }
  }
}
