using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace Valletor.App.Converters;

/// <summary>
/// true gösterir; false, null ya da bool olmayan değer gizler.
/// </summary>
public class BooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
        => value is true ? Visibility.Visible : Visibility.Collapsed;

    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => throw new NotSupportedException();
}

/// <summary>
/// BooleanToVisibilityConverter'ın tersi: true gizler, diğer her değer gösterir.
/// </summary>
public class InvertedBooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
        => value is true ? Visibility.Collapsed : Visibility.Visible;

    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => throw new NotSupportedException();
}
