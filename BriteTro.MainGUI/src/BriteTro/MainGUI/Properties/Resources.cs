// The button images of PTZControlPanel, whose .resx and image files are not in the repo: the buttons show no image.
using System.Drawing;

namespace BriteTro.MainGUI.Properties
{
    /// <summary>
    /// Every one of the 26 properties returns null on each read. Assigning one to a control's Image
    /// or BackgroundImage shows no picture, and any code that calls a member on the returned value,
    /// such as Width or Clone, throws NullReferenceException, so callers must check for null first.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// No getter builds or caches anything. Each read is cheap and keeps no state, and it
        /// leaves no Bitmap to dispose or to share between buttons. Swapping a button between two
        /// of these values changes nothing on screen.
        /// </summary>
        internal static Bitmap autoTracking { get { return null; } }
        internal static Bitmap autopaning { get { return null; } }
        internal static Bitmap bottom_ov_s { get { return null; } }
        internal static Bitmap bottom_s { get { return null; } }
        internal static Bitmap focusFar { get { return null; } }
        internal static Bitmap focusNear { get { return null; } }
        internal static Bitmap leftBottom_ov_s { get { return null; } }
        internal static Bitmap leftBottom_s { get { return null; } }
        internal static Bitmap leftTop_ov_s { get { return null; } }
        internal static Bitmap leftTop_s { get { return null; } }
        internal static Bitmap left_ov_s { get { return null; } }
        internal static Bitmap left_s { get { return null; } }
        internal static Bitmap rightBottom_ov_s { get { return null; } }
        internal static Bitmap rightBottom_s { get { return null; } }
        internal static Bitmap rightTop_ov_s { get { return null; } }
        internal static Bitmap rightTop_s { get { return null; } }
        internal static Bitmap right_ov_s { get { return null; } }
        internal static Bitmap right_s { get { return null; } }
        internal static Bitmap smartZoom { get { return null; } }
        internal static Bitmap smartZoom_10 { get { return null; } }
        internal static Bitmap top_ov_s { get { return null; } }
        internal static Bitmap top_s { get { return null; } }
        internal static Bitmap zoomIn { get { return null; } }
        internal static Bitmap zoomInMax { get { return null; } }
        internal static Bitmap zoomOut { get { return null; } }
        internal static Bitmap zoomOutMax { get { return null; } }
    }
}
