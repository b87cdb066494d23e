/*
 * Returns the part of a string that follows its last underscore, one way only. ConvertBack gives
 * null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace AVM600
{
    public class ParsePortFromAddress : IValueConverter
    {
        #region IValueConverter Members
        //取得Port
        public object Convert(object value, Type targetType,
         object parameter, CultureInfo culture)
        {
            string TotalString = (string)value;
            // Example: "Hub_2_5" has its last underscore at 5, so removing the first 6 characters
            // leaves "5". With no underscore the index is -1, Remove(0, 0) removes nothing and the
            // whole string comes back.
            int SeparatePosition = TotalString.LastIndexOf("_");
            if (SeparatePosition >= TotalString.Length)
            {
                return TotalString;
            }
            string PortNum = TotalString.Remove(0, SeparatePosition + 1);
            return PortNum;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion IValueConverter Members
    }
}
