#pragma warning disable 1591

namespace Valletor.App.Valletor_App_XamlTypeInfo
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2512")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal partial class XamlTypeInfoProvider
    {
        private string[] _typeNameTable;
        private global::System.Type[] _typeTable;
        private global::System.Collections.Generic.List<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> _otherProviders;
        
        public global::Microsoft.UI.Xaml.Markup.IXamlType GetXamlTypeByType(global::System.Type type)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType;
            lock (_xamlTypeCacheByType)
            {
                if (_xamlTypeCacheByType.TryGetValue(type, out xamlType))
                {
                    return xamlType;
                }
                int typeIndex = LookupTypeIndexByType(type);
                if (typeIndex != -1)
                {
                    xamlType = CreateXamlType(typeIndex);
                }
                XamlUserType userType = xamlType as XamlUserType;
                if (xamlType == null || 
                    ( userType != null && userType.IsReturnTypeStub && !userType.IsLocalType ) )
                {
                    global::Microsoft.UI.Xaml.Markup.IXamlType foundXamlType =
                        CheckOtherMetadataProvidersForType(type);
                    if (foundXamlType != null)
                    {
                        if (foundXamlType.IsConstructible || xamlType == null)
                        {
                            xamlType = foundXamlType;
                        }
                    }
                }
                if (xamlType != null)
                {
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }
            return xamlType;
        }
        
        public global::Microsoft.UI.Xaml.Markup.IXamlType GetXamlTypeByName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType;
            lock (_xamlTypeCacheByType)
            {
                if (_xamlTypeCacheByName.TryGetValue(typeName, out xamlType))
                {
                    return xamlType;
                }
                int typeIndex = LookupTypeIndexByName(typeName);
                if (typeIndex != -1)
                {
                    xamlType = CreateXamlType(typeIndex);
                }
                XamlUserType userType = xamlType as XamlUserType;
                if (xamlType == null || 
                    ( userType != null && userType.IsReturnTypeStub && !userType.IsLocalType ) )
                {
                    global::Microsoft.UI.Xaml.Markup.IXamlType foundXamlType =
                        CheckOtherMetadataProvidersForName(typeName);
                    if (foundXamlType != null)
                    {
                        if (foundXamlType.IsConstructible || xamlType == null)
                        {
                            xamlType = foundXamlType;
                        }
                    }
                }
                if (xamlType != null)
                {
                    _xamlTypeCacheByName.Add(xamlType.FullName, xamlType);
                    _xamlTypeCacheByType.Add(xamlType.UnderlyingType, xamlType);
                }
            }
            return xamlType;
        }
        
        public global::Microsoft.UI.Xaml.Markup.IXamlMember GetMemberByLongName(string longMemberName)
        {
            if (string.IsNullOrEmpty(longMemberName))
            {
                return null;
            }
            global::Microsoft.UI.Xaml.Markup.IXamlMember xamlMember;
            lock(_xamlMembers)
            {
                if (_xamlMembers.TryGetValue(longMemberName, out xamlMember))
                {
                    return xamlMember;
                }
                xamlMember = CreateXamlMember(longMemberName);
                if (xamlMember != null) 
                {
                    _xamlMembers.Add(longMemberName, xamlMember);
                }
            }
            return xamlMember;
        }
        
        private void InitTypeTables()
        {
            _typeNameTable = new string[109];
            _typeNameTable[0] = "Microsoft.UI.Xaml.Controls.XamlControlsResources";
            _typeNameTable[1] = "Microsoft.UI.Xaml.ResourceDictionary";
            _typeNameTable[2] = "Object";
            _typeNameTable[3] = "Boolean";
            _typeNameTable[4] = "Valletor.App.Converters.StringVisibilityConverter";
            _typeNameTable[5] = "Valletor.App.Converters.CurrencyConverter";
            _typeNameTable[6] = "Valletor.App.Converters.BooleanToVisibilityConverter";
            _typeNameTable[7] = "Valletor.App.Converters.InvertedBooleanToVisibilityConverter";
            _typeNameTable[8] = "Microsoft.UI.Xaml.Controls.ProgressRing";
            _typeNameTable[9] = "Microsoft.UI.Xaml.Controls.Control";
            _typeNameTable[10] = "Double";
            _typeNameTable[11] = "Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings";
            _typeNameTable[12] = "Microsoft.UI.Xaml.DependencyObject";
            _typeNameTable[13] = "Microsoft.UI.Xaml.Controls.Expander";
            _typeNameTable[14] = "Microsoft.UI.Xaml.Controls.ContentControl";
            _typeNameTable[15] = "Microsoft.UI.Xaml.Controls.ExpandDirection";
            _typeNameTable[16] = "System.Enum";
            _typeNameTable[17] = "System.ValueType";
            _typeNameTable[18] = "Microsoft.UI.Xaml.DataTemplate";
            _typeNameTable[19] = "Microsoft.UI.Xaml.Controls.DataTemplateSelector";
            _typeNameTable[20] = "Microsoft.UI.Xaml.Controls.ExpanderTemplateSettings";
            _typeNameTable[21] = "Valletor.App.Features.BetonTakip.BetonTakipPage";
            _typeNameTable[22] = "Microsoft.UI.Xaml.Controls.Page";
            _typeNameTable[23] = "Microsoft.UI.Xaml.Controls.UserControl";
            _typeNameTable[24] = "Microsoft.UI.Xaml.Controls.InfoBar";
            _typeNameTable[25] = "Microsoft.UI.Xaml.Controls.InfoBarSeverity";
            _typeNameTable[26] = "String";
            _typeNameTable[27] = "Microsoft.UI.Xaml.Controls.Primitives.ButtonBase";
            _typeNameTable[28] = "System.Windows.Input.ICommand";
            _typeNameTable[29] = "Microsoft.UI.Xaml.Style";
            _typeNameTable[30] = "Microsoft.UI.Xaml.Controls.IconSource";
            _typeNameTable[31] = "Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings";
            _typeNameTable[32] = "Valletor.App.Features.Cari.CariDetailPage";
            _typeNameTable[33] = "Valletor.App.Features.Cari.CariDetailViewModel";
            _typeNameTable[34] = "CommunityToolkit.Mvvm.ComponentModel.ObservableObject";
            _typeNameTable[35] = "Valletor.App.Features.Cari.CariFormPage";
            _typeNameTable[36] = "Valletor.App.Features.Cari.CariFormViewModel";
            _typeNameTable[37] = "Microsoft.UI.Xaml.Controls.PersonPicture";
            _typeNameTable[38] = "Microsoft.UI.Xaml.Media.ImageSource";
            _typeNameTable[39] = "Int32";
            _typeNameTable[40] = "Windows.ApplicationModel.Contacts.Contact";
            _typeNameTable[41] = "Microsoft.UI.Xaml.Controls.PersonPictureTemplateSettings";
            _typeNameTable[42] = "Valletor.App.Features.Cari.CariListPage";
            _typeNameTable[43] = "Valletor.App.Features.Cari.CariListViewModel";
            _typeNameTable[44] = "Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog";
            _typeNameTable[45] = "Microsoft.UI.Xaml.Controls.ContentDialog";
            _typeNameTable[46] = "Microsoft.UI.Xaml.Controls.NumberBox";
            _typeNameTable[47] = "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode";
            _typeNameTable[48] = "Windows.Globalization.NumberFormatting.INumberFormatter2";
            _typeNameTable[49] = "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase";
            _typeNameTable[50] = "Microsoft.UI.Xaml.Media.SolidColorBrush";
            _typeNameTable[51] = "Microsoft.UI.Xaml.TextReadingOrder";
            _typeNameTable[52] = "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode";
            _typeNameTable[53] = "Valletor.App.Features.Cari.Dialogs.CariHareketKayitDialog";
            _typeNameTable[54] = "Valletor.App.Infrastructure.PocketBase.CariHareketRecord";
            _typeNameTable[55] = "Valletor.App.Infrastructure.PocketBase.PbRecordBase";
            _typeNameTable[56] = "Valletor.App.Features.Cari.Dialogs.CekSenetDialog";
            _typeNameTable[57] = "Valletor.App.Infrastructure.PocketBase.CekSenetRecord";
            _typeNameTable[58] = "Windows.Storage.StorageFile";
            _typeNameTable[59] = "Valletor.App.Features.Cari.Dialogs.ImageViewerDialog";
            _typeNameTable[60] = "Valletor.App.Features.Cari.Dialogs.OdemeTahsilatDialog";
            _typeNameTable[61] = "Valletor.App.Infrastructure.PocketBase.OdemeTahsilatRecord";
            _typeNameTable[62] = "Valletor.App.Features.Cari.Dialogs.YeniFaturaDialog";
            _typeNameTable[63] = "Valletor.App.Infrastructure.PocketBase.FaturaEvrakRecord";
            _typeNameTable[64] = "Valletor.App.Features.Contractors.ContractorsPage";
            _typeNameTable[65] = "Microsoft.UI.Xaml.Controls.ProgressBar";
            _typeNameTable[66] = "Microsoft.UI.Xaml.Controls.Primitives.RangeBase";
            _typeNameTable[67] = "Microsoft.UI.Xaml.Controls.ProgressBarTemplateSettings";
            _typeNameTable[68] = "Valletor.App.Features.Dosya.FileManagerPage";
            _typeNameTable[69] = "Valletor.App.Features.Dosya.FileManagerViewModel";
            _typeNameTable[70] = "Valletor.App.Features.Finans.FinansPage";
            _typeNameTable[71] = "Valletor.App.Features.Finans.FinansViewModel";
            _typeNameTable[72] = "Valletor.App.Features.Hakedis.HakedisEkleDialog";
            _typeNameTable[73] = "Valletor.App.Features.Hakedis.HakedisPage";
            _typeNameTable[74] = "Microsoft.UI.Xaml.Data.CollectionViewSource";
            _typeNameTable[75] = "Valletor.App.Features.Imalat.RaporAnaliz.SantiyeAnalizPage";
            _typeNameTable[76] = "Valletor.App.Features.Imalat.SahaVeriGirisi.SahaVeriGirisiPage";
            _typeNameTable[77] = "Valletor.App.Features.IsMakina.IsMakinaPage";
            _typeNameTable[78] = "Valletor.App.Features.Login.LoginPage";
            _typeNameTable[79] = "Valletor.App.Features.Malzeme.MalzemePage";
            _typeNameTable[80] = "Valletor.App.Features.Metraj.MetrajEkleDialog";
            _typeNameTable[81] = "Valletor.App.Infrastructure.PocketBase.MetrajRecord";
            _typeNameTable[82] = "Valletor.App.Features.Metraj.MetrajPage";
            _typeNameTable[83] = "Valletor.App.Features.ProjectFrontPage.ProjectFrontPage";
            _typeNameTable[84] = "Valletor.App.Features.Projects.ProjectsPage";
            _typeNameTable[85] = "Valletor.App.MainWindow";
            _typeNameTable[86] = "Microsoft.UI.Xaml.Window";
            _typeNameTable[87] = "Valletor.App.Shell.ComingSoonPage";
            _typeNameTable[88] = "Microsoft.UI.Xaml.Controls.NavigationView";
            _typeNameTable[89] = "Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode";
            _typeNameTable[90] = "Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible";
            _typeNameTable[91] = "Microsoft.UI.Xaml.UIElement";
            _typeNameTable[92] = "System.Collections.Generic.IList`1<Object>";
            _typeNameTable[93] = "Microsoft.UI.Xaml.Controls.AutoSuggestBox";
            _typeNameTable[94] = "Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode";
            _typeNameTable[95] = "Microsoft.UI.Xaml.Controls.StyleSelector";
            _typeNameTable[96] = "Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode";
            _typeNameTable[97] = "Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus";
            _typeNameTable[98] = "Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled";
            _typeNameTable[99] = "Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings";
            _typeNameTable[100] = "Microsoft.UI.Xaml.Controls.NavigationViewItem";
            _typeNameTable[101] = "Microsoft.UI.Xaml.Controls.NavigationViewItemBase";
            _typeNameTable[102] = "Microsoft.UI.Xaml.Controls.IconElement";
            _typeNameTable[103] = "Microsoft.UI.Xaml.Controls.InfoBadge";
            _typeNameTable[104] = "Microsoft.UI.Xaml.Controls.NavigationViewItemSeparator";
            _typeNameTable[105] = "Valletor.App.Shell.ProjectShellPage";
            _typeNameTable[106] = "Microsoft.UI.Xaml.CornerRadius";
            _typeNameTable[107] = "Microsoft.UI.Xaml.Controls.TreeViewNode";
            _typeNameTable[108] = "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>";

            _typeTable = new global::System.Type[109];
            _typeTable[0] = typeof(global::Microsoft.UI.Xaml.Controls.XamlControlsResources);
            _typeTable[1] = typeof(global::Microsoft.UI.Xaml.ResourceDictionary);
            _typeTable[2] = typeof(global::System.Object);
            _typeTable[3] = typeof(global::System.Boolean);
            _typeTable[4] = typeof(global::Valletor.App.Converters.StringVisibilityConverter);
            _typeTable[5] = typeof(global::Valletor.App.Converters.CurrencyConverter);
            _typeTable[6] = typeof(global::Valletor.App.Converters.BooleanToVisibilityConverter);
            _typeTable[7] = typeof(global::Valletor.App.Converters.InvertedBooleanToVisibilityConverter);
            _typeTable[8] = typeof(global::Microsoft.UI.Xaml.Controls.ProgressRing);
            _typeTable[9] = typeof(global::Microsoft.UI.Xaml.Controls.Control);
            _typeTable[10] = typeof(global::System.Double);
            _typeTable[11] = typeof(global::Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings);
            _typeTable[12] = typeof(global::Microsoft.UI.Xaml.DependencyObject);
            _typeTable[13] = typeof(global::Microsoft.UI.Xaml.Controls.Expander);
            _typeTable[14] = typeof(global::Microsoft.UI.Xaml.Controls.ContentControl);
            _typeTable[15] = typeof(global::Microsoft.UI.Xaml.Controls.ExpandDirection);
            _typeTable[16] = typeof(global::System.Enum);
            _typeTable[17] = typeof(global::System.ValueType);
            _typeTable[18] = typeof(global::Microsoft.UI.Xaml.DataTemplate);
            _typeTable[19] = typeof(global::Microsoft.UI.Xaml.Controls.DataTemplateSelector);
            _typeTable[20] = typeof(global::Microsoft.UI.Xaml.Controls.ExpanderTemplateSettings);
            _typeTable[21] = typeof(global::Valletor.App.Features.BetonTakip.BetonTakipPage);
            _typeTable[22] = typeof(global::Microsoft.UI.Xaml.Controls.Page);
            _typeTable[23] = typeof(global::Microsoft.UI.Xaml.Controls.UserControl);
            _typeTable[24] = typeof(global::Microsoft.UI.Xaml.Controls.InfoBar);
            _typeTable[25] = typeof(global::Microsoft.UI.Xaml.Controls.InfoBarSeverity);
            _typeTable[26] = typeof(global::System.String);
            _typeTable[27] = typeof(global::Microsoft.UI.Xaml.Controls.Primitives.ButtonBase);
            _typeTable[28] = typeof(global::System.Windows.Input.ICommand);
            _typeTable[29] = typeof(global::Microsoft.UI.Xaml.Style);
            _typeTable[30] = typeof(global::Microsoft.UI.Xaml.Controls.IconSource);
            _typeTable[31] = typeof(global::Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings);
            _typeTable[32] = typeof(global::Valletor.App.Features.Cari.CariDetailPage);
            _typeTable[33] = typeof(global::Valletor.App.Features.Cari.CariDetailViewModel);
            _typeTable[34] = typeof(global::CommunityToolkit.Mvvm.ComponentModel.ObservableObject);
            _typeTable[35] = typeof(global::Valletor.App.Features.Cari.CariFormPage);
            _typeTable[36] = typeof(global::Valletor.App.Features.Cari.CariFormViewModel);
            _typeTable[37] = typeof(global::Microsoft.UI.Xaml.Controls.PersonPicture);
            _typeTable[38] = typeof(global::Microsoft.UI.Xaml.Media.ImageSource);
            _typeTable[39] = typeof(global::System.Int32);
            _typeTable[40] = typeof(global::Windows.ApplicationModel.Contacts.Contact);
            _typeTable[41] = typeof(global::Microsoft.UI.Xaml.Controls.PersonPictureTemplateSettings);
            _typeTable[42] = typeof(global::Valletor.App.Features.Cari.CariListPage);
            _typeTable[43] = typeof(global::Valletor.App.Features.Cari.CariListViewModel);
            _typeTable[44] = typeof(global::Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog);
            _typeTable[45] = typeof(global::Microsoft.UI.Xaml.Controls.ContentDialog);
            _typeTable[46] = typeof(global::Microsoft.UI.Xaml.Controls.NumberBox);
            _typeTable[47] = typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode);
            _typeTable[48] = typeof(global::Windows.Globalization.NumberFormatting.INumberFormatter2);
            _typeTable[49] = typeof(global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase);
            _typeTable[50] = typeof(global::Microsoft.UI.Xaml.Media.SolidColorBrush);
            _typeTable[51] = typeof(global::Microsoft.UI.Xaml.TextReadingOrder);
            _typeTable[52] = typeof(global::Microsoft.UI.Xaml.Controls.NumberBoxValidationMode);
            _typeTable[53] = typeof(global::Valletor.App.Features.Cari.Dialogs.CariHareketKayitDialog);
            _typeTable[54] = typeof(global::Valletor.App.Infrastructure.PocketBase.CariHareketRecord);
            _typeTable[55] = typeof(global::Valletor.App.Infrastructure.PocketBase.PbRecordBase);
            _typeTable[56] = typeof(global::Valletor.App.Features.Cari.Dialogs.CekSenetDialog);
            _typeTable[57] = typeof(global::Valletor.App.Infrastructure.PocketBase.CekSenetRecord);
            _typeTable[58] = typeof(global::Windows.Storage.StorageFile);
            _typeTable[59] = typeof(global::Valletor.App.Features.Cari.Dialogs.ImageViewerDialog);
            _typeTable[60] = typeof(global::Valletor.App.Features.Cari.Dialogs.OdemeTahsilatDialog);
            _typeTable[61] = typeof(global::Valletor.App.Infrastructure.PocketBase.OdemeTahsilatRecord);
            _typeTable[62] = typeof(global::Valletor.App.Features.Cari.Dialogs.YeniFaturaDialog);
            _typeTable[63] = typeof(global::Valletor.App.Infrastructure.PocketBase.FaturaEvrakRecord);
            _typeTable[64] = typeof(global::Valletor.App.Features.Contractors.ContractorsPage);
            _typeTable[65] = typeof(global::Microsoft.UI.Xaml.Controls.ProgressBar);
            _typeTable[66] = typeof(global::Microsoft.UI.Xaml.Controls.Primitives.RangeBase);
            _typeTable[67] = typeof(global::Microsoft.UI.Xaml.Controls.ProgressBarTemplateSettings);
            _typeTable[68] = typeof(global::Valletor.App.Features.Dosya.FileManagerPage);
            _typeTable[69] = typeof(global::Valletor.App.Features.Dosya.FileManagerViewModel);
            _typeTable[70] = typeof(global::Valletor.App.Features.Finans.FinansPage);
            _typeTable[71] = typeof(global::Valletor.App.Features.Finans.FinansViewModel);
            _typeTable[72] = typeof(global::Valletor.App.Features.Hakedis.HakedisEkleDialog);
            _typeTable[73] = typeof(global::Valletor.App.Features.Hakedis.HakedisPage);
            _typeTable[74] = typeof(global::Microsoft.UI.Xaml.Data.CollectionViewSource);
            _typeTable[75] = typeof(global::Valletor.App.Features.Imalat.RaporAnaliz.SantiyeAnalizPage);
            _typeTable[76] = typeof(global::Valletor.App.Features.Imalat.SahaVeriGirisi.SahaVeriGirisiPage);
            _typeTable[77] = typeof(global::Valletor.App.Features.IsMakina.IsMakinaPage);
            _typeTable[78] = typeof(global::Valletor.App.Features.Login.LoginPage);
            _typeTable[79] = typeof(global::Valletor.App.Features.Malzeme.MalzemePage);
            _typeTable[80] = typeof(global::Valletor.App.Features.Metraj.MetrajEkleDialog);
            _typeTable[81] = typeof(global::Valletor.App.Infrastructure.PocketBase.MetrajRecord);
            _typeTable[82] = typeof(global::Valletor.App.Features.Metraj.MetrajPage);
            _typeTable[83] = typeof(global::Valletor.App.Features.ProjectFrontPage.ProjectFrontPage);
            _typeTable[84] = typeof(global::Valletor.App.Features.Projects.ProjectsPage);
            _typeTable[85] = typeof(global::Valletor.App.MainWindow);
            _typeTable[86] = typeof(global::Microsoft.UI.Xaml.Window);
            _typeTable[87] = typeof(global::Valletor.App.Shell.ComingSoonPage);
            _typeTable[88] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationView);
            _typeTable[89] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode);
            _typeTable[90] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible);
            _typeTable[91] = typeof(global::Microsoft.UI.Xaml.UIElement);
            _typeTable[92] = typeof(global::System.Collections.Generic.IList<global::System.Object>);
            _typeTable[93] = typeof(global::Microsoft.UI.Xaml.Controls.AutoSuggestBox);
            _typeTable[94] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode);
            _typeTable[95] = typeof(global::Microsoft.UI.Xaml.Controls.StyleSelector);
            _typeTable[96] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode);
            _typeTable[97] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus);
            _typeTable[98] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled);
            _typeTable[99] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings);
            _typeTable[100] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItem);
            _typeTable[101] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItemBase);
            _typeTable[102] = typeof(global::Microsoft.UI.Xaml.Controls.IconElement);
            _typeTable[103] = typeof(global::Microsoft.UI.Xaml.Controls.InfoBadge);
            _typeTable[104] = typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItemSeparator);
            _typeTable[105] = typeof(global::Valletor.App.Shell.ProjectShellPage);
            _typeTable[106] = typeof(global::Microsoft.UI.Xaml.CornerRadius);
            _typeTable[107] = typeof(global::Microsoft.UI.Xaml.Controls.TreeViewNode);
            _typeTable[108] = typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.TreeViewNode>);

        }
        
        private int LookupTypeIndexByName(string typeName)
        {
            if (_typeNameTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeNameTable.Length; i++)
            {
                if (string.CompareOrdinal(_typeNameTable[i], typeName)==0)
                {
                    return i;
                }
            }
            return -1;
        }
        private int LookupTypeIndexByType(global::System.Type type)
        {
            if (_typeTable == null)
            {
                InitTypeTables();
            }
            for (int i=0; i<_typeTable.Length; i++)
            {
                if (type == _typeTable[i])
                {
                    return i;
                }
            }
            return -1;
        }
        object Activate_0_XamlControlsResources() => new global::Microsoft.UI.Xaml.Controls.XamlControlsResources();
        object Activate_4_StringVisibilityConverter() => new global::Valletor.App.Converters.StringVisibilityConverter();
        object Activate_5_CurrencyConverter() => new global::Valletor.App.Converters.CurrencyConverter();
        object Activate_6_BooleanToVisibilityConverter() => new global::Valletor.App.Converters.BooleanToVisibilityConverter();
        object Activate_7_InvertedBooleanToVisibilityConverter() => new global::Valletor.App.Converters.InvertedBooleanToVisibilityConverter();
        object Activate_8_ProgressRing() => new global::Microsoft.UI.Xaml.Controls.ProgressRing();
        object Activate_13_Expander() => new global::Microsoft.UI.Xaml.Controls.Expander();
        object Activate_21_BetonTakipPage() => new global::Valletor.App.Features.BetonTakip.BetonTakipPage();
        object Activate_24_InfoBar() => new global::Microsoft.UI.Xaml.Controls.InfoBar();
        object Activate_31_InfoBarTemplateSettings() => new global::Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings();
        object Activate_32_CariDetailPage() => new global::Valletor.App.Features.Cari.CariDetailPage();
        object Activate_33_CariDetailViewModel() => new global::Valletor.App.Features.Cari.CariDetailViewModel();
        object Activate_35_CariFormPage() => new global::Valletor.App.Features.Cari.CariFormPage();
        object Activate_37_PersonPicture() => new global::Microsoft.UI.Xaml.Controls.PersonPicture();
        object Activate_40_Contact() => new global::Windows.ApplicationModel.Contacts.Contact();
        object Activate_42_CariListPage() => new global::Valletor.App.Features.Cari.CariListPage();
        object Activate_44_CariEntegrasyonDialog() => new global::Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog();
        object Activate_46_NumberBox() => new global::Microsoft.UI.Xaml.Controls.NumberBox();
        object Activate_53_CariHareketKayitDialog() => new global::Valletor.App.Features.Cari.Dialogs.CariHareketKayitDialog();
        object Activate_54_CariHareketRecord() => new global::Valletor.App.Infrastructure.PocketBase.CariHareketRecord();
        object Activate_55_PbRecordBase() => new global::Valletor.App.Infrastructure.PocketBase.PbRecordBase();
        object Activate_56_CekSenetDialog() => new global::Valletor.App.Features.Cari.Dialogs.CekSenetDialog();
        object Activate_57_CekSenetRecord() => new global::Valletor.App.Infrastructure.PocketBase.CekSenetRecord();
        object Activate_60_OdemeTahsilatDialog() => new global::Valletor.App.Features.Cari.Dialogs.OdemeTahsilatDialog();
        object Activate_61_OdemeTahsilatRecord() => new global::Valletor.App.Infrastructure.PocketBase.OdemeTahsilatRecord();
        object Activate_62_YeniFaturaDialog() => new global::Valletor.App.Features.Cari.Dialogs.YeniFaturaDialog();
        object Activate_63_FaturaEvrakRecord() => new global::Valletor.App.Infrastructure.PocketBase.FaturaEvrakRecord();
        object Activate_64_ContractorsPage() => new global::Valletor.App.Features.Contractors.ContractorsPage();
        object Activate_65_ProgressBar() => new global::Microsoft.UI.Xaml.Controls.ProgressBar();
        object Activate_68_FileManagerPage() => new global::Valletor.App.Features.Dosya.FileManagerPage();
        object Activate_69_FileManagerViewModel() => new global::Valletor.App.Features.Dosya.FileManagerViewModel();
        object Activate_70_FinansPage() => new global::Valletor.App.Features.Finans.FinansPage();
        object Activate_71_FinansViewModel() => new global::Valletor.App.Features.Finans.FinansViewModel();
        object Activate_72_HakedisEkleDialog() => new global::Valletor.App.Features.Hakedis.HakedisEkleDialog();
        object Activate_73_HakedisPage() => new global::Valletor.App.Features.Hakedis.HakedisPage();
        object Activate_75_SantiyeAnalizPage() => new global::Valletor.App.Features.Imalat.RaporAnaliz.SantiyeAnalizPage();
        object Activate_76_SahaVeriGirisiPage() => new global::Valletor.App.Features.Imalat.SahaVeriGirisi.SahaVeriGirisiPage();
        object Activate_77_IsMakinaPage() => new global::Valletor.App.Features.IsMakina.IsMakinaPage();
        object Activate_78_LoginPage() => new global::Valletor.App.Features.Login.LoginPage();
        object Activate_79_MalzemePage() => new global::Valletor.App.Features.Malzeme.MalzemePage();
        object Activate_81_MetrajRecord() => new global::Valletor.App.Infrastructure.PocketBase.MetrajRecord();
        object Activate_82_MetrajPage() => new global::Valletor.App.Features.Metraj.MetrajPage();
        object Activate_83_ProjectFrontPage() => new global::Valletor.App.Features.ProjectFrontPage.ProjectFrontPage();
        object Activate_84_ProjectsPage() => new global::Valletor.App.Features.Projects.ProjectsPage();
        object Activate_85_MainWindow() => new global::Valletor.App.MainWindow();
        object Activate_87_ComingSoonPage() => new global::Valletor.App.Shell.ComingSoonPage();
        object Activate_88_NavigationView() => new global::Microsoft.UI.Xaml.Controls.NavigationView();
        object Activate_99_NavigationViewTemplateSettings() => new global::Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings();
        object Activate_100_NavigationViewItem() => new global::Microsoft.UI.Xaml.Controls.NavigationViewItem();
        object Activate_103_InfoBadge() => new global::Microsoft.UI.Xaml.Controls.InfoBadge();
        object Activate_104_NavigationViewItemSeparator() => new global::Microsoft.UI.Xaml.Controls.NavigationViewItemSeparator();
        object Activate_105_ProjectShellPage() => new global::Valletor.App.Shell.ProjectShellPage();
        object Activate_107_TreeViewNode() => new global::Microsoft.UI.Xaml.Controls.TreeViewNode();
        void StaticInitializer_0_XamlControlsResources() => global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.XamlControlsResources).TypeHandle);
        void StaticInitializer_4_StringVisibilityConverter() => global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Valletor.App.Converters.StringVisibilityConverter).TypeHandle);
    }
}

#pragma warning restore 1591
