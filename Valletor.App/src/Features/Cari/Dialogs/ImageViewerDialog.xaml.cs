/*
 * Shows an image in a dialog and runs a caller-supplied download action when the download button
 * is clicked. The caller creates the dialog with that action, then calls LoadImageAsync with a
 * function that opens the image stream.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Imaging;
using System;
using System.Threading.Tasks;
using System.IO;
using Windows.Storage.Streams;

namespace Valletor.App.Features.Cari.Dialogs;

public sealed partial class ImageViewerDialog : ContentDialog
{
    private readonly Func<Task> _downloadAction;

    public ImageViewerDialog(Func<Task> downloadAction)
    {
        InitializeComponent();
        _downloadAction = downloadAction;
    }

    /// <summary>
    /// The whole source stream is buffered in memory, written into a WinRT in-memory stream and
    /// rewound so BitmapImage can decode it from the start. Any failure, including from the
    /// provider, is swallowed and leaves the previous image source in place.
    /// </summary>
    public async Task LoadImageAsync(Func<Task<Stream>> streamProvider)
    {
        try
        {
            using var stream = await streamProvider();
            var randomAccessStream = new InMemoryRandomAccessStream();
            var outputStream = randomAccessStream.GetOutputStreamAt(0);
            using (var writer = new Windows.Storage.Streams.DataWriter(outputStream))
            {
                // Stream'i kopyala
                var memoryStream = new MemoryStream();
                await stream.CopyToAsync(memoryStream);
                writer.WriteBytes(memoryStream.ToArray());
                await writer.StoreAsync();
                await writer.FlushAsync();
            }

            // Stream'i başa sar
            randomAccessStream.Seek(0);

            var bitmap = new BitmapImage();
            await bitmap.SetSourceAsync(randomAccessStream);
            PreviewImage.Source = bitmap;
        }
        catch (Exception)
        {
            // Hata durumunda boş kalsın
        }
    }

    /// <summary>
    /// When no action was supplied, clicking the button does nothing.
    /// </summary>
    private async void DownloadButton_Click(object sender, RoutedEventArgs e)
    {
        if (_downloadAction != null)
        {
            await _downloadAction();
        }
    }
}
