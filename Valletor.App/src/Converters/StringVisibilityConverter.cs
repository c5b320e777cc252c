using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace Valletor.App.Converters;

/// <summary>
/// Boş olmayan metin gösterir; null, boş ya da yalnız boşluk olan metin gizler.
/// </summary>
public class StringVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
        => string.IsNullOrWhiteSpace(value as string) ? Visibility.Collapsed : Visibility.Visible;

    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => throw new NotSupportedException();
}
