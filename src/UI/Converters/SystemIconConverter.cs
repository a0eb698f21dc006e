using System.Windows;
using System.Drawing;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Converters
{
    /// <summary>
    /// Converts a System.Drawing.SystemIcon string into a BMP source object.
    /// </summary>
    [ValueConversion(typeof(MessageBoxImage), typeof(BitmapSource))]
    public class SystemIconConverter : IValueConverter
    {
        /// <summary>
        /// Arbitrary conversion method
        /// </summary>
        /// <param name="value">An object value that will be used to determine the convert field</param>
        /// <param name="type">The type to convert from</param>
        /// <param name="parameter">An object used for the conversion</param>
        /// <param name="culture">The CultureInfo to use in conversion</param>
        /// <returns></returns>
        public object Convert(object value, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value's string must name a public static property of SystemIcons, such as
            // "Warning" or "Error". Any other name makes GetProperty return null, and the GetValue
            // call then throws.
            var icon = (Icon)typeof(SystemIcons).GetProperty(value.ToString(), BindingFlags.Static | BindingFlags.Public).GetValue(null, null);
            // Copies the whole icon into a WPF bitmap by its native handle. The rectangle covers
            // the icon's full size, so a 32x32 icon gives a 32x32 source.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new Int32Rect(0, 0, icon.Width, icon.Height), BitmapSizeOptions.FromEmptyOptions());
        }
        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="value">N/A</param>
        /// <param name="type">N/A</param>
        /// <param name="parameter">N/A</param>
        /// <param name="culture">N/A</param>
        /// <returns>N/A</returns>
        /// <exception cref="NotSupportedException">Converting back is not supported</exception>
        public object ConvertBack(object value, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way only; pushing a bitmap back to an icon name is not possible.
            throw new NotSupportedException();
        }
    }
}
