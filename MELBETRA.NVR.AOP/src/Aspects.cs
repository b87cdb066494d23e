using System;

namespace MELBETRA.NVR.AOP
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    /// <summary>
    /// Error handling and tracing aspects of the camera add-in (002). Without a weaver they only mark the methods.
    /// </summary>
    [Serializable]
    public class ErrorAspect : PostSharp.Aspects.OnMethodBoundaryAspect
    {
    }

    [Serializable]
    public class TraceAspect : PostSharp.Aspects.OnMethodBoundaryAspect
    {
    }

    /// <summary>
    /// The service's own boundary aspect; Master marks the method that starts a traced call chain.
    /// </summary>
    [Serializable]
    public class OnMethodBoundaryAspect : PostSharp.Aspects.OnMethodBoundaryAspect
    {
        public bool Master { get; set; }
    }
}

namespace MELBETRA.NVR.AOP.AvCocx
{
    [Serializable]
    public class AvCocxAspect : OnMethodBoundaryAspect
    {
    }
}

namespace MELBETRA.NVR.AOP.PostSharpExtension
{
    /// <summary>
    /// Logs the exceptions of the method it marks at Level (Error unless given).
    /// </summary>
    [Serializable]
    public class LogException : OnMethodBoundaryAspect
    {
        public LogException() : this(LogLevel.Error) { }

        public LogException(LogLevel level) { Level = level; }

        public LogLevel Level { get; private set; }
    }
}

namespace MELBETRA.NVR.AOP.HandleException
{
    /// <summary>
    /// Marks a method whose data access may fail and be retried.
    /// </summary>
    [Serializable]
    public class AccessErrorMayFail : OnMethodBoundaryAspect
    {
    }
}
