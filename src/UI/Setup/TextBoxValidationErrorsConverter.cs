/*
 * Turns the validation error dictionary into the first non-empty message for a text box. It
 * returns an empty string when there is none or the value is not that dictionary; converting back
 * is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Zalmelin.Security.SecurityHealthCheck.UI.Setup;

public class TextBoxValidationErrorsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not Dictionary<string, ICollection<string>> dictionary) return string.Empty;
        foreach (var pair in dictionary)
        {
            // Messages are scanned in the dictionary's enumeration order, so the one shown comes
            // from the first key that holds a non-empty entry.
            foreach (var error in pair.Value)
            {
                if (error != string.Empty)
                {
                    return error;
                }
            }
        }
        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
