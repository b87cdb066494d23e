/*
 * Converts a boxed int into a bool that is true only for counts above zero, so zero and negative
 * counts both give false. ConvertBack throws because the conversion only works one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace AVM600
{
    public class ButtonEnable : IValueConverter
    {
        public object Convert(object value, Type TargetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs an int here; any other boxed type, or null, throws.
            int count = (int)value ;
            if (count > 0)
            {
                return true;
            }
            return false;
        }


        public object ConvertBack(object value, Type targetType, object parameter,
      System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
