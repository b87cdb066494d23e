/*
 * Abstract CancelEventArgs for mouse events. Implementers supply Button, X, Y and nCH, and the
 * concrete Channel property simply passes nCH through.
 */
using System.ComponentModel;

namespace DORSAZA.HostAddInViews
{
    public abstract class  MouseEventArgs : CancelEventArgs
    {
        public abstract int Button { get; }

        public abstract int X { get; }

        public abstract int Y { get; }

        public abstract int nCH { get; }

        /// <summary>
        /// The same channel as nCH.
        /// </summary>
        public int Channel { get { return nCH; } }
    }
}
