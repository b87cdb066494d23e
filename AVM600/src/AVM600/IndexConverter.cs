/*
 * Turns a ListViewItem into the text of its position within the ListView that hosts it, for
 * one-way display. ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace AVM600
{
    public class IndexConverter : IValueConverter
    {
        public object Convert(object value, Type TargetType, object parameter, CultureInfo culture)
        {
            //determine what the index for the item is  
            ListViewItem item = (ListViewItem)value;
            // The value must be a container hosted by a ListView. Otherwise the as-cast yields
            // null and the next line throws.
            ListView listView = ItemsControl.ItemsControlFromItemContainer(item) as ListView;
            // IndexFromContainer returns -1 for an element its generator did not create, and that
            // shows as "-1".
            int index = listView.ItemContainerGenerator.IndexFromContainer(item);

            return index.ToString();
        }


        public object ConvertBack(object value, Type targetType, object parameter,
      System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
