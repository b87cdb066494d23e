/*
 * Abstract CancelEventArgs carrying only an Info string, with no Uid.
 */
using System;
using System.ComponentModel;

namespace DORSAZA.HostAddInViews
{
    public abstract class  InfoEventArgs : CancelEventArgs
    {
        public abstract String Info { get; }
    }
}
