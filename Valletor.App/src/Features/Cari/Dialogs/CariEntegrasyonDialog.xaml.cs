/*
 * Exposes four sync choices as read-only flags taken from the dialog's checkboxes.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;

namespace Valletor.App.Features.Cari.Dialogs;

public sealed partial class CariEntegrasyonDialog : ContentDialog
{
    /// <summary>
    /// Unchecked and indeterminate boxes both read as false.
    /// </summary>
    public bool SyncTaseron => chkTaseron.IsChecked == true;
    public bool SyncHakedis => chkHakedis.IsChecked == true;
    public bool SyncMalzeme => chkMalzeme.IsChecked == true;
    public bool SyncMakina => chkMakina.IsChecked == true;

    public CariEntegrasyonDialog()
    {
        this.InitializeComponent();
    }
}
