/*
 * Abstract CancelEventArgs handing the host an Exception the implementer supplies.
 */
using System;
using System.ComponentModel;

namespace DORSAZA.HostAddInViews
{
    public abstract class RecorderExceptionEventArgs : CancelEventArgs
    {
        public abstract Exception ExceptionObject { get; }
    }
}
