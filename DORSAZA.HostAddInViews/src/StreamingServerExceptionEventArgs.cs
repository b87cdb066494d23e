/*
 * Abstract CancelEventArgs with the same shape as RecorderExceptionEventArgs, used for the
 * streaming server's exception event.
 */
using System;
using System.ComponentModel;

namespace DORSAZA.HostAddInViews
{
    public abstract class  StreamingServerExceptionEventArgs : CancelEventArgs
    {
        public abstract Exception ExceptionObject { get; }
    }
}
