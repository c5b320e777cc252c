#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace Valletor.App.Valletor_App_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlMember CreateXamlMember(string longMemberName)
        {
            global::Microsoft.UI.Xaml.Markup.XamlMember xamlMember = null;
            switch (longMemberName)
            {
                case @"Microsoft.UI.Xaml.Controls.XamlControlsResources.UseCompactResources":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.XamlControlsResources");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "UseCompactResources", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_0_XamlControlsResources_UseCompactResources;
                    xamlMember.Setter = set_0_XamlControlsResources_UseCompactResources;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressRing.IsActive":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsActive", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_1_ProgressRing_IsActive;
                    xamlMember.Setter = set_1_ProgressRing_IsActive;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressRing.IsIndeterminate":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsIndeterminate", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_2_ProgressRing_IsIndeterminate;
                    xamlMember.Setter = set_2_ProgressRing_IsIndeterminate;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressRing.Maximum":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Maximum", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_3_ProgressRing_Maximum;
                    xamlMember.Setter = set_3_ProgressRing_Maximum;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressRing.Minimum":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Minimum", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_4_ProgressRing_Minimum;
                    xamlMember.Setter = set_4_ProgressRing_Minimum;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressRing.TemplateSettings":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings");
                    xamlMember.Getter = get_5_ProgressRing_TemplateSettings;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressRing.Value":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressRing");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Value", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_6_ProgressRing_Value;
                    xamlMember.Setter = set_6_ProgressRing_Value;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.Expander.IsExpanded":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsExpanded", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_7_Expander_IsExpanded;
                    xamlMember.Setter = set_7_Expander_IsExpanded;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.Expander.Header":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_8_Expander_Header;
                    xamlMember.Setter = set_8_Expander_Header;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.Expander.ExpandDirection":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ExpandDirection", "Microsoft.UI.Xaml.Controls.ExpandDirection");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_9_Expander_ExpandDirection;
                    xamlMember.Setter = set_9_Expander_ExpandDirection;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.Expander.HeaderTemplate":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_10_Expander_HeaderTemplate;
                    xamlMember.Setter = set_10_Expander_HeaderTemplate;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.Expander.HeaderTemplateSelector":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_11_Expander_HeaderTemplateSelector;
                    xamlMember.Setter = set_11_Expander_HeaderTemplateSelector;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.Expander.TemplateSettings":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Expander");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.ExpanderTemplateSettings");
                    xamlMember.Getter = get_12_Expander_TemplateSettings;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.Content":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Content", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_13_InfoBar_Content;
                    xamlMember.Setter = set_13_InfoBar_Content;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.IsOpen":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsOpen", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_14_InfoBar_IsOpen;
                    xamlMember.Setter = set_14_InfoBar_IsOpen;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.Severity":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Severity", "Microsoft.UI.Xaml.Controls.InfoBarSeverity");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_15_InfoBar_Severity;
                    xamlMember.Setter = set_15_InfoBar_Severity;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.Title":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Title", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_16_InfoBar_Title;
                    xamlMember.Setter = set_16_InfoBar_Title;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.Message":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Message", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_17_InfoBar_Message;
                    xamlMember.Setter = set_17_InfoBar_Message;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.IsClosable":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsClosable", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_18_InfoBar_IsClosable;
                    xamlMember.Setter = set_18_InfoBar_IsClosable;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.ActionButton":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ActionButton", "Microsoft.UI.Xaml.Controls.Primitives.ButtonBase");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_19_InfoBar_ActionButton;
                    xamlMember.Setter = set_19_InfoBar_ActionButton;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonCommand":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonCommand", "System.Windows.Input.ICommand");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_20_InfoBar_CloseButtonCommand;
                    xamlMember.Setter = set_20_InfoBar_CloseButtonCommand;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonCommandParameter":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonCommandParameter", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_21_InfoBar_CloseButtonCommandParameter;
                    xamlMember.Setter = set_21_InfoBar_CloseButtonCommandParameter;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.CloseButtonStyle":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CloseButtonStyle", "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_22_InfoBar_CloseButtonStyle;
                    xamlMember.Setter = set_22_InfoBar_CloseButtonStyle;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.ContentTemplate":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ContentTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_23_InfoBar_ContentTemplate;
                    xamlMember.Setter = set_23_InfoBar_ContentTemplate;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.IconSource":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IconSource", "Microsoft.UI.Xaml.Controls.IconSource");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_24_InfoBar_IconSource;
                    xamlMember.Setter = set_24_InfoBar_IconSource;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.IsIconVisible":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsIconVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_25_InfoBar_IsIconVisible;
                    xamlMember.Setter = set_25_InfoBar_IsIconVisible;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.InfoBar.TemplateSettings":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.InfoBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_26_InfoBar_TemplateSettings;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.CariDetailPage.ViewModel":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.CariDetailPage");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ViewModel", "Valletor.App.Features.Cari.CariDetailViewModel");
                    xamlMember.Getter = get_27_CariDetailPage_ViewModel;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.CariFormPage.ViewModel":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.CariFormPage");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ViewModel", "Valletor.App.Features.Cari.CariFormViewModel");
                    xamlMember.Getter = get_28_CariFormPage_ViewModel;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.DisplayName":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "DisplayName", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_29_PersonPicture_DisplayName;
                    xamlMember.Setter = set_29_PersonPicture_DisplayName;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.BadgeGlyph":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BadgeGlyph", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_30_PersonPicture_BadgeGlyph;
                    xamlMember.Setter = set_30_PersonPicture_BadgeGlyph;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.BadgeImageSource":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BadgeImageSource", "Microsoft.UI.Xaml.Media.ImageSource");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_31_PersonPicture_BadgeImageSource;
                    xamlMember.Setter = set_31_PersonPicture_BadgeImageSource;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.BadgeNumber":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BadgeNumber", "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_32_PersonPicture_BadgeNumber;
                    xamlMember.Setter = set_32_PersonPicture_BadgeNumber;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.BadgeText":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BadgeText", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_33_PersonPicture_BadgeText;
                    xamlMember.Setter = set_33_PersonPicture_BadgeText;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.Contact":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Contact", "Windows.ApplicationModel.Contacts.Contact");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_34_PersonPicture_Contact;
                    xamlMember.Setter = set_34_PersonPicture_Contact;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.Initials":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Initials", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_35_PersonPicture_Initials;
                    xamlMember.Setter = set_35_PersonPicture_Initials;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.IsGroup":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsGroup", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_36_PersonPicture_IsGroup;
                    xamlMember.Setter = set_36_PersonPicture_IsGroup;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.PreferSmallImage":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PreferSmallImage", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_37_PersonPicture_PreferSmallImage;
                    xamlMember.Setter = set_37_PersonPicture_PreferSmallImage;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.ProfilePicture":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ProfilePicture", "Microsoft.UI.Xaml.Media.ImageSource");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_38_PersonPicture_ProfilePicture;
                    xamlMember.Setter = set_38_PersonPicture_ProfilePicture;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.PersonPicture.TemplateSettings":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PersonPicture");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.PersonPictureTemplateSettings");
                    xamlMember.Getter = get_39_PersonPicture_TemplateSettings;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.CariListPage.ViewModel":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.CariListPage");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ViewModel", "Valletor.App.Features.Cari.CariListViewModel");
                    xamlMember.Getter = get_40_CariListPage_ViewModel;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog.SyncTaseron":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SyncTaseron", "Boolean");
                    xamlMember.Getter = get_41_CariEntegrasyonDialog_SyncTaseron;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog.SyncHakedis":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SyncHakedis", "Boolean");
                    xamlMember.Getter = get_42_CariEntegrasyonDialog_SyncHakedis;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog.SyncMalzeme":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SyncMalzeme", "Boolean");
                    xamlMember.Getter = get_43_CariEntegrasyonDialog_SyncMalzeme;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog.SyncMakina":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.CariEntegrasyonDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SyncMakina", "Boolean");
                    xamlMember.Getter = get_44_CariEntegrasyonDialog_SyncMakina;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.Header":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_45_NumberBox_Header;
                    xamlMember.Setter = set_45_NumberBox_Header;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.SpinButtonPlacementMode":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SpinButtonPlacementMode", "Microsoft.UI.Xaml.Controls.NumberBoxSpinButtonPlacementMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_46_NumberBox_SpinButtonPlacementMode;
                    xamlMember.Setter = set_46_NumberBox_SpinButtonPlacementMode;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.Minimum":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Minimum", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_47_NumberBox_Minimum;
                    xamlMember.Setter = set_47_NumberBox_Minimum;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.Value":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Value", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_48_NumberBox_Value;
                    xamlMember.Setter = set_48_NumberBox_Value;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.AcceptsExpression":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "AcceptsExpression", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_49_NumberBox_AcceptsExpression;
                    xamlMember.Setter = set_49_NumberBox_AcceptsExpression;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.Description":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Description", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_50_NumberBox_Description;
                    xamlMember.Setter = set_50_NumberBox_Description;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.HeaderTemplate":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_51_NumberBox_HeaderTemplate;
                    xamlMember.Setter = set_51_NumberBox_HeaderTemplate;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.IsWrapEnabled":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsWrapEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_52_NumberBox_IsWrapEnabled;
                    xamlMember.Setter = set_52_NumberBox_IsWrapEnabled;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.LargeChange":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "LargeChange", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_53_NumberBox_LargeChange;
                    xamlMember.Setter = set_53_NumberBox_LargeChange;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.Maximum":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Maximum", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_54_NumberBox_Maximum;
                    xamlMember.Setter = set_54_NumberBox_Maximum;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.NumberFormatter":
                    {
                        global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                        xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "NumberFormatter", "Windows.Globalization.NumberFormatting.INumberFormatter2");
                        xamlMember.SetIsDependencyProperty();
                        xamlMember.Getter = get_55_NumberBox_NumberFormatter;
                        xamlMember.Setter = set_55_NumberBox_NumberFormatter;
                    }
                    break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.PlaceholderText":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PlaceholderText", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_56_NumberBox_PlaceholderText;
                    xamlMember.Setter = set_56_NumberBox_PlaceholderText;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.PreventKeyboardDisplayOnProgrammaticFocus":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PreventKeyboardDisplayOnProgrammaticFocus", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_57_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
                    xamlMember.Setter = set_57_NumberBox_PreventKeyboardDisplayOnProgrammaticFocus;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.SelectionFlyout":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectionFlyout", "Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_58_NumberBox_SelectionFlyout;
                    xamlMember.Setter = set_58_NumberBox_SelectionFlyout;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.SelectionHighlightColor":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectionHighlightColor", "Microsoft.UI.Xaml.Media.SolidColorBrush");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_59_NumberBox_SelectionHighlightColor;
                    xamlMember.Setter = set_59_NumberBox_SelectionHighlightColor;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.SmallChange":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SmallChange", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_60_NumberBox_SmallChange;
                    xamlMember.Setter = set_60_NumberBox_SmallChange;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.Text":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Text", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_61_NumberBox_Text;
                    xamlMember.Setter = set_61_NumberBox_Text;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.TextReadingOrder":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TextReadingOrder", "Microsoft.UI.Xaml.TextReadingOrder");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_62_NumberBox_TextReadingOrder;
                    xamlMember.Setter = set_62_NumberBox_TextReadingOrder;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NumberBox.ValidationMode":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NumberBox");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ValidationMode", "Microsoft.UI.Xaml.Controls.NumberBoxValidationMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_63_NumberBox_ValidationMode;
                    xamlMember.Setter = set_63_NumberBox_ValidationMode;
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.CariHareketKayitDialog.ResultRecord":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.CariHareketKayitDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ResultRecord", "Valletor.App.Infrastructure.PocketBase.CariHareketRecord");
                    xamlMember.Getter = get_64_CariHareketKayitDialog_ResultRecord;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.CekSenetDialog.ResultRecord":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.CekSenetDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ResultRecord", "Valletor.App.Infrastructure.PocketBase.CekSenetRecord");
                    xamlMember.Getter = get_65_CekSenetDialog_ResultRecord;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.CekSenetDialog.SelectedFile":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.CekSenetDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedFile", "Windows.Storage.StorageFile");
                    xamlMember.Getter = get_66_CekSenetDialog_SelectedFile;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.OdemeTahsilatDialog.ResultRecord":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.OdemeTahsilatDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ResultRecord", "Valletor.App.Infrastructure.PocketBase.OdemeTahsilatRecord");
                    xamlMember.Getter = get_67_OdemeTahsilatDialog_ResultRecord;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.OdemeTahsilatDialog.SelectedFile":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.OdemeTahsilatDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedFile", "Windows.Storage.StorageFile");
                    xamlMember.Getter = get_68_OdemeTahsilatDialog_SelectedFile;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Cari.Dialogs.YeniFaturaDialog.ResultRecord":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Cari.Dialogs.YeniFaturaDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ResultRecord", "Valletor.App.Infrastructure.PocketBase.FaturaEvrakRecord");
                    xamlMember.Getter = get_69_YeniFaturaDialog_ResultRecord;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressBar.IsIndeterminate":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsIndeterminate", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_70_ProgressBar_IsIndeterminate;
                    xamlMember.Setter = set_70_ProgressBar_IsIndeterminate;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressBar.ShowError":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ShowError", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_71_ProgressBar_ShowError;
                    xamlMember.Setter = set_71_ProgressBar_ShowError;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressBar.ShowPaused":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ShowPaused", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_72_ProgressBar_ShowPaused;
                    xamlMember.Setter = set_72_ProgressBar_ShowPaused;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.ProgressBar.TemplateSettings":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ProgressBar");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.ProgressBarTemplateSettings");
                    xamlMember.Getter = get_73_ProgressBar_TemplateSettings;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Dosya.FileManagerPage.ViewModel":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Dosya.FileManagerPage");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ViewModel", "Valletor.App.Features.Dosya.FileManagerViewModel");
                    xamlMember.Getter = get_74_FileManagerPage_ViewModel;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Finans.FinansPage.ViewModel":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Finans.FinansPage");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ViewModel", "Valletor.App.Features.Finans.FinansViewModel");
                    xamlMember.Getter = get_75_FinansPage_ViewModel;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Hakedis.HakedisEkleDialog.IsSuccess":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Hakedis.HakedisEkleDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsSuccess", "Boolean");
                    xamlMember.Getter = get_76_HakedisEkleDialog_IsSuccess;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Hakedis.HakedisPage.HakedisGroupSource":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Hakedis.HakedisPage");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HakedisGroupSource", "Microsoft.UI.Xaml.Data.CollectionViewSource");
                    xamlMember.Getter = get_77_HakedisPage_HakedisGroupSource;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Metraj.MetrajEkleDialog.ResultRecord":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Metraj.MetrajEkleDialog");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ResultRecord", "Valletor.App.Infrastructure.PocketBase.MetrajRecord");
                    xamlMember.Getter = get_78_MetrajEkleDialog_ResultRecord;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Valletor.App.Features.Metraj.MetrajPage.MetrajGroupSource":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Valletor.App.Features.Metraj.MetrajPage");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MetrajGroupSource", "Microsoft.UI.Xaml.Data.CollectionViewSource");
                    xamlMember.Getter = get_79_MetrajPage_MetrajGroupSource;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.PaneDisplayMode":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneDisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_80_NavigationView_PaneDisplayMode;
                    xamlMember.Setter = set_80_NavigationView_PaneDisplayMode;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.IsSettingsVisible":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsSettingsVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_81_NavigationView_IsSettingsVisible;
                    xamlMember.Setter = set_81_NavigationView_IsSettingsVisible;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.IsBackButtonVisible":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsBackButtonVisible", "Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_82_NavigationView_IsBackButtonVisible;
                    xamlMember.Setter = set_82_NavigationView_IsBackButtonVisible;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.OpenPaneLength":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "OpenPaneLength", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_83_NavigationView_OpenPaneLength;
                    xamlMember.Setter = set_83_NavigationView_OpenPaneLength;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.PaneHeader":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneHeader", "Microsoft.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_84_NavigationView_PaneHeader;
                    xamlMember.Setter = set_84_NavigationView_PaneHeader;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.MenuItems":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItems", "System.Collections.Generic.IList`1<Object>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_85_NavigationView_MenuItems;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.PaneFooter":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneFooter", "Microsoft.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_86_NavigationView_PaneFooter;
                    xamlMember.Setter = set_86_NavigationView_PaneFooter;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.AlwaysShowHeader":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "AlwaysShowHeader", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_87_NavigationView_AlwaysShowHeader;
                    xamlMember.Setter = set_87_NavigationView_AlwaysShowHeader;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.AutoSuggestBox":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "AutoSuggestBox", "Microsoft.UI.Xaml.Controls.AutoSuggestBox");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_88_NavigationView_AutoSuggestBox;
                    xamlMember.Setter = set_88_NavigationView_AutoSuggestBox;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.CompactModeThresholdWidth":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CompactModeThresholdWidth", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_89_NavigationView_CompactModeThresholdWidth;
                    xamlMember.Setter = set_89_NavigationView_CompactModeThresholdWidth;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.CompactPaneLength":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CompactPaneLength", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_90_NavigationView_CompactPaneLength;
                    xamlMember.Setter = set_90_NavigationView_CompactPaneLength;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.ContentOverlay":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ContentOverlay", "Microsoft.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_91_NavigationView_ContentOverlay;
                    xamlMember.Setter = set_91_NavigationView_ContentOverlay;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.DisplayMode":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "DisplayMode", "Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_92_NavigationView_DisplayMode;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.ExpandedModeThresholdWidth":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ExpandedModeThresholdWidth", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_93_NavigationView_ExpandedModeThresholdWidth;
                    xamlMember.Setter = set_93_NavigationView_ExpandedModeThresholdWidth;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.FooterMenuItems":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "FooterMenuItems", "System.Collections.Generic.IList`1<Object>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_94_NavigationView_FooterMenuItems;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.FooterMenuItemsSource":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "FooterMenuItemsSource", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_95_NavigationView_FooterMenuItemsSource;
                    xamlMember.Setter = set_95_NavigationView_FooterMenuItemsSource;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.Header":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Header", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_96_NavigationView_Header;
                    xamlMember.Setter = set_96_NavigationView_Header;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.HeaderTemplate":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HeaderTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_97_NavigationView_HeaderTemplate;
                    xamlMember.Setter = set_97_NavigationView_HeaderTemplate;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.IsBackEnabled":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsBackEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_98_NavigationView_IsBackEnabled;
                    xamlMember.Setter = set_98_NavigationView_IsBackEnabled;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.IsPaneOpen":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsPaneOpen", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_99_NavigationView_IsPaneOpen;
                    xamlMember.Setter = set_99_NavigationView_IsPaneOpen;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.IsPaneToggleButtonVisible":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsPaneToggleButtonVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_100_NavigationView_IsPaneToggleButtonVisible;
                    xamlMember.Setter = set_100_NavigationView_IsPaneToggleButtonVisible;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.IsPaneVisible":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsPaneVisible", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_101_NavigationView_IsPaneVisible;
                    xamlMember.Setter = set_101_NavigationView_IsPaneVisible;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.IsTitleBarAutoPaddingEnabled":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsTitleBarAutoPaddingEnabled", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_102_NavigationView_IsTitleBarAutoPaddingEnabled;
                    xamlMember.Setter = set_102_NavigationView_IsTitleBarAutoPaddingEnabled;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyle":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemContainerStyle", "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_103_NavigationView_MenuItemContainerStyle;
                    xamlMember.Setter = set_103_NavigationView_MenuItemContainerStyle;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.MenuItemContainerStyleSelector":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemContainerStyleSelector", "Microsoft.UI.Xaml.Controls.StyleSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_104_NavigationView_MenuItemContainerStyleSelector;
                    xamlMember.Setter = set_104_NavigationView_MenuItemContainerStyleSelector;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplate":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemTemplate", "Microsoft.UI.Xaml.DataTemplate");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_105_NavigationView_MenuItemTemplate;
                    xamlMember.Setter = set_105_NavigationView_MenuItemTemplate;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.MenuItemTemplateSelector":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemTemplateSelector", "Microsoft.UI.Xaml.Controls.DataTemplateSelector");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_106_NavigationView_MenuItemTemplateSelector;
                    xamlMember.Setter = set_106_NavigationView_MenuItemTemplateSelector;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.MenuItemsSource":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemsSource", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_107_NavigationView_MenuItemsSource;
                    xamlMember.Setter = set_107_NavigationView_MenuItemsSource;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.OverflowLabelMode":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "OverflowLabelMode", "Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_108_NavigationView_OverflowLabelMode;
                    xamlMember.Setter = set_108_NavigationView_OverflowLabelMode;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.PaneCustomContent":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneCustomContent", "Microsoft.UI.Xaml.UIElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_109_NavigationView_PaneCustomContent;
                    xamlMember.Setter = set_109_NavigationView_PaneCustomContent;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.PaneTitle":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneTitle", "String");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_110_NavigationView_PaneTitle;
                    xamlMember.Setter = set_110_NavigationView_PaneTitle;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.PaneToggleButtonStyle":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "PaneToggleButtonStyle", "Microsoft.UI.Xaml.Style");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_111_NavigationView_PaneToggleButtonStyle;
                    xamlMember.Setter = set_111_NavigationView_PaneToggleButtonStyle;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.SelectedItem":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectedItem", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_112_NavigationView_SelectedItem;
                    xamlMember.Setter = set_112_NavigationView_SelectedItem;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.SelectionFollowsFocus":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectionFollowsFocus", "Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_113_NavigationView_SelectionFollowsFocus;
                    xamlMember.Setter = set_113_NavigationView_SelectionFollowsFocus;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.SettingsItem":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SettingsItem", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_114_NavigationView_SettingsItem;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.ShoulderNavigationEnabled":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "ShoulderNavigationEnabled", "Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_115_NavigationView_ShoulderNavigationEnabled;
                    xamlMember.Setter = set_115_NavigationView_ShoulderNavigationEnabled;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationView.TemplateSettings":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationView");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TemplateSettings", "Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_116_NavigationView_TemplateSettings;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItem.SelectsOnInvoked":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "SelectsOnInvoked", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_117_NavigationViewItem_SelectsOnInvoked;
                    xamlMember.Setter = set_117_NavigationViewItem_SelectsOnInvoked;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItem.Icon":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Icon", "Microsoft.UI.Xaml.Controls.IconElement");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_118_NavigationViewItem_Icon;
                    xamlMember.Setter = set_118_NavigationViewItem_Icon;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItem.CompactPaneLength":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "CompactPaneLength", "Double");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_119_NavigationViewItem_CompactPaneLength;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItem.HasUnrealizedChildren":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HasUnrealizedChildren", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_120_NavigationViewItem_HasUnrealizedChildren;
                    xamlMember.Setter = set_120_NavigationViewItem_HasUnrealizedChildren;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItem.InfoBadge":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "InfoBadge", "Microsoft.UI.Xaml.Controls.InfoBadge");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_121_NavigationViewItem_InfoBadge;
                    xamlMember.Setter = set_121_NavigationViewItem_InfoBadge;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItem.IsChildSelected":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsChildSelected", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_122_NavigationViewItem_IsChildSelected;
                    xamlMember.Setter = set_122_NavigationViewItem_IsChildSelected;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItem.IsExpanded":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsExpanded", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_123_NavigationViewItem_IsExpanded;
                    xamlMember.Setter = set_123_NavigationViewItem_IsExpanded;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItem.MenuItems":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItems", "System.Collections.Generic.IList`1<Object>");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_124_NavigationViewItem_MenuItems;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItem.MenuItemsSource":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItem");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "MenuItemsSource", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_125_NavigationViewItem_MenuItemsSource;
                    xamlMember.Setter = set_125_NavigationViewItem_MenuItemsSource;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.NavigationViewItemBase.IsSelected":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItemBase");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsSelected", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_126_NavigationViewItemBase_IsSelected;
                    xamlMember.Setter = set_126_NavigationViewItemBase_IsSelected;
                }
                break;

                case @"Microsoft.UI.Xaml.CornerRadius.TopLeft":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.CornerRadius");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TopLeft", "Double");
                    xamlMember.Getter = get_127_CornerRadius_TopLeft;
                    xamlMember.Setter = set_127_CornerRadius_TopLeft;
                }
                break;

                case @"Microsoft.UI.Xaml.CornerRadius.TopRight":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.CornerRadius");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "TopRight", "Double");
                    xamlMember.Getter = get_128_CornerRadius_TopRight;
                    xamlMember.Setter = set_128_CornerRadius_TopRight;
                }
                break;

                case @"Microsoft.UI.Xaml.CornerRadius.BottomRight":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.CornerRadius");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BottomRight", "Double");
                    xamlMember.Getter = get_129_CornerRadius_BottomRight;
                    xamlMember.Setter = set_129_CornerRadius_BottomRight;
                }
                break;

                case @"Microsoft.UI.Xaml.CornerRadius.BottomLeft":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.CornerRadius");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "BottomLeft", "Double");
                    xamlMember.Getter = get_130_CornerRadius_BottomLeft;
                    xamlMember.Setter = set_130_CornerRadius_BottomLeft;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.Children":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Children", "System.Collections.Generic.IList`1<Microsoft.UI.Xaml.Controls.TreeViewNode>");
                    xamlMember.Getter = get_131_TreeViewNode_Children;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.Content":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Content", "Object");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_132_TreeViewNode_Content;
                    xamlMember.Setter = set_132_TreeViewNode_Content;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.Depth":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Depth", "Int32");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_133_TreeViewNode_Depth;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.HasChildren":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HasChildren", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_134_TreeViewNode_HasChildren;
                    xamlMember.SetIsReadOnly();
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.HasUnrealizedChildren":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "HasUnrealizedChildren", "Boolean");
                    xamlMember.Getter = get_135_TreeViewNode_HasUnrealizedChildren;
                    xamlMember.Setter = set_135_TreeViewNode_HasUnrealizedChildren;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.IsExpanded":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "IsExpanded", "Boolean");
                    xamlMember.SetIsDependencyProperty();
                    xamlMember.Getter = get_136_TreeViewNode_IsExpanded;
                    xamlMember.Setter = set_136_TreeViewNode_IsExpanded;
                }
                break;

                case @"Microsoft.UI.Xaml.Controls.TreeViewNode.Parent":
                {
                    global::Microsoft.UI.Xaml.Markup.XamlUserType userType = (global::Microsoft.UI.Xaml.Markup.XamlUserType)GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember = new global::Microsoft.UI.Xaml.Markup.XamlMember(this, "Parent", "Microsoft.UI.Xaml.Controls.TreeViewNode");
                    xamlMember.Getter = get_137_TreeViewNode_Parent;
                    xamlMember.SetIsReadOnly();
                }
                break;

            }
            return xamlMember;
        }
    }
}
