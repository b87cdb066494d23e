// Add-in views of the event arguments, as 009's host views: the add-in supplies the values.
using System;
using System.ComponentModel;

namespace DORSAZA.AddInViews
{
    /// <summary>
    /// Abstract argument types for the add-in's events. Each derives from CancelEventArgs, so a
    /// handler can set Cancel and the add-in can read it after raising the event. Each adds only
    /// read-only abstract properties, which a concrete subclass fills from the values the add-in
    /// reports.
    /// </summary>
    public abstract class InfoByUserEventArgs : CancelEventArgs
    {
        public abstract int Uid { get; }
        public abstract string Info { get; }
    }

    public abstract class InfoEventArgs : CancelEventArgs
    {
        public abstract string Info { get; }
    }

    public abstract class MouseEventArgs : CancelEventArgs
    {
        public abstract int Button { get; }
        public abstract int X { get; }
        public abstract int Y { get; }
        public abstract int nCH { get; }
    }

    public abstract class OcxReadyEventArgs : CancelEventArgs
    {
        public abstract int Status { get; }
    }

    public abstract class RecorderExceptionEventArgs : CancelEventArgs
    {
        public abstract Exception ExceptionObject { get; }
    }

    public abstract class StreamingServerExceptionEventArgs : CancelEventArgs
    {
        public abstract Exception ExceptionObject { get; }
    }

    /// <summary>
    /// ChangedState returns the add-in view IChangedState, whose State is the StreamingServerStates
    /// enum rather than an int.
    /// </summary>
    public abstract class StreamingStateChangedEventArgs : CancelEventArgs
    {
        public abstract IChangedState ChangedState { get; }
    }
}
