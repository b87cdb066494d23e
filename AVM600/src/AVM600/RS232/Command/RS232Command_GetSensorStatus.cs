using System.IO.Ports;

namespace AVM600.RS232.Command
{
    /// <summary>
    /// reading sensor command
    /// </summary>
    public class RS232Command_GetSensorStatus : RS232Command
    {

        /// <summary>
        /// command exceute
        /// </summary>
        /// <param name="rs232"></param>
        /// <returns></returns>
        public override bool Excute(ref SerialPort rs232)
        {
            // Adds no behaviour of its own and hands off to the base command.
            return base.Excute(ref rs232);
        }

    }
}
