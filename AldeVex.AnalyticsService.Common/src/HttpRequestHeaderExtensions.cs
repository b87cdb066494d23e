using System;
using System.Net;
namespace AldeVex.AnalyticsService.Common {
    /// <summary>
    /// A non-enumerable class, but generally defined as an enum, for compatability purposes
    /// since C# doesn't support enum extensions.
    /// </summary>
    public static class HttpRequestHeaderExtensions {
        /// <summary>
        /// Numbered from the count of HttpRequestHeader members, so it follows right after the last
        /// built-in value and cannot collide with one.
        /// </summary>
        public static readonly int XMimeEncoding = Enum.GetValues(typeof(HttpRequestHeader)).Length;
        public static readonly int RequestPayload = Int32.MaxValue;
    }
}
