using System;
using System.Net;

namespace AldeVex.AnalyticsService.Common {
    /// <summary>
    /// A non-enumerable class, but generally defined as an enum, for compatability purposes
    /// since C# doesn't support enum extensions.
    /// </summary>
    public static class HttpResponseHeaderExtensions {
        /// <summary>
        /// Numbered from the count of HttpResponseHeader members so these two sit directly after
        /// the built-in values.
        /// </summary>
        public static readonly int MimeVersion = Enum.GetValues(typeof(HttpResponseHeader)).Length;
        public static readonly int ContentDisposition = Enum.GetValues(typeof(HttpResponseHeader)).Length + 1;
    }
}
