using System.ComponentModel;

namespace AldeVex.AnalyticsService.Common {
    public enum HTTPMethod {
        GET,
        PUT,
        POST,
        DELETE
    }

    /// <summary>
    /// The underlying values are the numeric HTTP status codes, so a cast to int gives the code to
    /// send.
    /// </summary>
    public enum HTTPStatusCode {
        OK = 200,
        Created = 201,

        [HTTPReasonPhrase("No Content")]
        NoContent = 204,

        [HTTPReasonPhrase("Bad Request")]
        BadRequest = 400,

        Forbidden = 403,

        [HTTPReasonPhrase("Not Found")]
        NotFound = 404,

        [HTTPReasonPhrase("Method Not Allowed")]
        MethodNotAllowed = 405,

        [HTTPReasonPhrase("Request Timeout")]
        RequestTimeout = 408,

        [HTTPReasonPhrase("Internal Server Error")]
        InternalServerError = 500,

        [HTTPReasonPhrase("Not Implemented")]
        NotImplemented = 501,

        [HTTPReasonPhrase("Service Unavailable")]
        ServiceUnavailable = 503,

        [HTTPReasonPhrase("Gateway Timeout")]
        GatewayTimeout = 504,
    }

    /// <summary>
    /// Custom attribute class to allow for and enum values to be marked up such that
    /// they have HTTP reason phrase metadata associated with them for use when
    /// generating HTTP status codes.  Note that all enum values do NOT have to be
    /// given reason phrases - we only use this when we can claim a value that has
    /// an HTTP status code usage - it doesn't make sense to define a value such
    /// as; "OuterSpaceInvasionDetected" with an HTTP status code.
    /// </summary>
    public class HTTPReasonPhrase : DescriptionAttribute {
        // Constructor
        // Pass the text to the base constructor via ':base'. 
        public HTTPReasonPhrase(string phrase) : base(phrase) { }

        /// <summary>
        /// Gets the default description assigned to this HTTPStatusCode
        /// </summary>
        public static string GetDefaultReason(HTTPStatusCode status) {
            // Every HTTPStatusCode member is a declared field, so fi is non-null for named values;
            // a cast integer with no member would leave fi null.
            System.Reflection.FieldInfo fi = status.GetType().GetField(status.ToString());

            HTTPReasonPhrase[] attributes = (HTTPReasonPhrase[])fi.GetCustomAttributes(typeof(HTTPReasonPhrase), false);

            // Members with no phrase fall back to their identifier, e.g. OK gives "OK" and
            // Forbidden gives "Forbidden".
            if (attributes.Length > 0) {
                return attributes[0].Description;
            } else {
                return status.ToString();
            }
        }
    }
}
