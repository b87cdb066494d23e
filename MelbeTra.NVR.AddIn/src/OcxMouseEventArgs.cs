/*
 * Carries one mouse event's button, X and Y coordinates and an optional channel to the add-in
 * view's MouseEventArgs through read-only overrides; every constructor and property is marked with
 * the trace advice attribute.
 */
using MELBETRA.NVR.AOP;
using PostSharp.Extensibility;

namespace MelbeTra.NVR.AddIn
{
    public class OcxMouseEventArgs : global::DORSAZA.AddInViews.MouseEventArgs
    {
        /// <summary>
        /// Set only in a constructor and never changed afterwards.
        /// </summary>
        private int _Button;
        private int _X;
        private int _Y;
        private int _CH; //新增通道

        /// <summary>
        /// For events with no channel; nCH then reads -1.
        /// </summary>
        [PostSharpMethodTraceAdvice]
        public OcxMouseEventArgs(int btn, int x, int y)
        {
            _Button = btn;
            _X = x;
            _Y = y;
            _CH = -1; //新增填<-1
        }
        /// <summary>
        /// Stores the channel as given, without any range check.
        /// </summary>
        [PostSharpMethodTraceAdvice]
        public OcxMouseEventArgs(int btn, int x, int y,int channel)
        {
            _Button = btn;
            _X = x;
            _Y = y;
            _CH = channel;
        }

        [PostSharpMethodTraceAdvice]
        public override int Button
        {
            get { return _Button; }
        }

        [PostSharpMethodTraceAdvice]
        public override int X
        {
            get { return _X; }
        }

        [PostSharpMethodTraceAdvice]
        public override int Y
        {
            get { return _Y; }
        }


        /// <summary>
        /// Reads -1 whenever the three-argument constructor built this object.
        /// </summary>
        [PostSharpMethodTraceAdvice]
        public override int nCH
        {
            get { return _CH; }
        }
    }
}
