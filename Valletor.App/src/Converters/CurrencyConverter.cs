using System;
using Microsoft.UI.Xaml.Data;

namespace Valletor.App.Converters;

/// <summary>
/// Tutarı sayfaların kendi biçimiyle yazar: 1250.5 → "1.250,50 ₺" (ayraçlar geçerli kültüre göre);
/// null boş metin verir.
/// </summary>
public class CurrencyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
        => value == null ? "" : $"{value:N2} ₺";

    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => throw new NotSupportedException();
}
