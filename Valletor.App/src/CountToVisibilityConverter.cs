/*
 * Two XAML binding converters turn an integer count into a Visibility, one showing content when
 * the count is positive and the other only at exactly zero. Both return Collapsed for non-int
 * values such as null or a long. ConvertBack throws, so use them only in one-way bindings.
 */
using Microsoft.UI.Xaml.Data;
using System;

public class CountToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (value is int c && c > 0)
            return Microsoft.UI.Xaml.Visibility.Visible;
        return Microsoft.UI.Xaml.Visibility.Collapsed;
    }
    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => throw new NotSupportedException();
}
public class InverseCountToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        // A negative count is Collapsed here too, so it hides under both converters.
        if (value is int c && c == 0)
            return Microsoft.UI.Xaml.Visibility.Visible;
        return Microsoft.UI.Xaml.Visibility.Collapsed;
    }
    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => throw new NotSupportedException();
}
