/*
 * Maps a grid row's type label to a background brush for WPF binding by matching the value's text
 * against RowType names.
 */
using sytazo.common;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace sytazo.gui.wpf.ValueConverters
{
    using Brush = System.Windows.Media.Brush;

    public class TypeToBrushValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, 
                        System.Globalization.CultureInfo culture)
        {
            // Names with underscores are compared with spaces in their place, so Instance_Of
            // matches the label Instance Of, while Flow and Classifier are compared as they stand.
            if (value.ToString() == RowType.Instance_Of.ToString().Replace("_", " "))
            {
                return new SolidColorBrush(Colors.LemonChiffon);
            }
            if (value.ToString() == RowType.Image_Asset.ToString().Replace("_", " "))
            {
                return new SolidColorBrush(Colors.AliceBlue);
            }
            if (value.ToString() == RowType.Image_Asset_Classifier.ToString().Replace("_", " "))
            {
                return new SolidColorBrush(Colors.Honeydew);
            }
            if (value.ToString() == RowType.Flow.ToString())
            {
                return new SolidColorBrush(Colors.PapayaWhip);
            }
            if (value.ToString() == RowType.Classifier.ToString())
            {
                return new SolidColorBrush(Colors.Snow);
            }
            // Any other label, including one that differs only in letter case, gets a white
            // background.
            return new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Converting back throws, so this converter only suits one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, 
                        System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
