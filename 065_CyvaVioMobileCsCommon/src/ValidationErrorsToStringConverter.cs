/*
 * Joins the messages of a WPF validation error collection into one newline-separated string for a
 * binding. It derives from MarkupExtension so it can be used inline in XAML without declaring a
 * resource.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;
using System.Windows.Markup;

namespace CyvaVio.MobileCs.Common
{
    [ValueConversion(typeof(ReadOnlyObservableCollection<ValidationError>), typeof(string))]
    public class ValidationErrorsToStringConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each markup use gets a new converter instance.
            return new ValidationErrorsToStringConverter();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var ves = value as ReadOnlyObservableCollection<ValidationError>;
            // Values of any other type show as an empty string.
            if (ves == null) { return String.Empty; }

            // ErrorContent that is not a string becomes null, which String.Join writes as an empty
            // line.
            return String.Join("\n", ves.Select(e => e.ErrorContent as string).ToArray());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
