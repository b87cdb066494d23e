/*
 * Binding converter that adds Offset to a double width and optionally negates it; for example
 * width 300, Offset -20 and Negative true give -280.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AVM600UserControl
{
    public class StoryBordWidthConvter : IValueConverter
    {
        /// <summary>
        /// 負にして返すか否か
        /// </summary>
        public bool Negative { get; set; }
        /// <summary>
        /// offset
        /// </summary>
        public int Offset { get; set; }

        #region IValueConverter メンバ

        /// <summary>
        /// The value must be a boxed double, or the cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //ステージ操作表示欄の幅からオフセットさせた幅を返す
            double vvv = (double)value;
            vvv = vvv + Offset;
            return Negative == false ? vvv : -vvv;
        }
        /// <summary>
        /// Returning null makes this converter one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
