using System.Windows;
using System.Windows.Media;

namespace SetupWizard
{
    public static class Utils
    {
        /// <summary>
        /// The nearest visual ancestor of type T, starting with obj itself; null when there is none.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : DependencyObject
        {
            while (obj != null && !(obj is T))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            return obj as T;
        }
    }
}
