/*
 * Converts between Guid values and a text form of "0x" followed by 32 hex digits, 34 characters in
 * all, which is the value of SizeofOVRGuid.
 */
using System;

namespace AldeVex.AnalyticsService.Common {
    public static class OVRGuid {
        public static readonly byte[] Tag = new byte[] { 4, 240, 252, 168 };
        public static readonly int SizeofOVRGuid = 0x22;
        public static readonly string EmptyGuidString = "0x00000000000000000000000000000000";

        public static string FromGuid(Guid g) {
            return string.Format("0x{0}", g.ToString("N"));
        }

        /// <summary>
        /// A missing "0x" prefix and unparsable text both yield Guid.Empty.
        /// </summary>
        public static Guid ToGuid(string ovrguid) {
            if (!ovrguid.StartsWith("0x")) {
                return Guid.Empty;
            }

            try {
                Guid g = new Guid(ovrguid.Substring(2));
                return g;
            } catch {
                return Guid.Empty;
            }
        }
    }
}
