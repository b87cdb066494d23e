/*
 * Builds a key "processId_appDomainId" (for example "4120_1"), naming the current process and
 * application domain.
 */
using System;


namespace MELBETRA.NVR.AOP
{
    public class Helper
    {
        public static string GetLoggerId()
        {
            string ret = "";
            System.Diagnostics.Process curr = System.Diagnostics.Process.GetCurrentProcess();
            ret = curr.Id.ToString() + "_" + AppDomain.CurrentDomain.Id.ToString();
            return ret;
        }
    }

}
