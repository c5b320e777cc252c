/*
 * Defines the row objects a list binds to and a group type that holds those rows under a key for a
 * grouped list view. Each row keeps its source record next to its own display fields, and the
 * group's count label is built fresh on each read.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Features.Metraj
{
    // UI Binding Sınıfı
    public class MetrajItemViewModel
    {
        // Ana ID kesinlikle string
        public string Id { get; set; } = "";
        public string AnaBaslik { get; set; } = "";
        public string AltBaslik { get; set; } = "";
        public string ImalatAdi { get; set; } = "";
        public string ImalatYeri { get; set; } = "";
        public string Birim { get; set; } = "";
        public double Miktar { get; set; }
        public string TaseronAdi { get; set; } = "";

        public string TaseronId { get; set; } = "";

        /// <summary>
        /// Declared non-null but starts as null, so whoever builds a row must set it before
        /// anything reads it.
        /// </summary>
        public MetrajRecord OriginalRecord { get; set; } = null!;

        // Hakediş Bilgileri
        public string? HakedisId { get; set; }
        /// <summary>
        /// A null or empty HakedisId hides the badge and any other value shows it.
        /// </summary>
        public Visibility HakedisBadgeVisibility => string.IsNullOrEmpty(HakedisId) ? Visibility.Collapsed : Visibility.Visible;
    }

    // UI ListView için Grup Sınıfı
    public class MetrajGroup : List<MetrajItemViewModel>
    {
        public string Key { get; }
        /// <summary>
        /// Three rows give "(3 Kalem)".
        /// </summary>
        public string CountDisplay => $"({Count} Kalem)";

        /// <summary>
        /// The base constructor copies the items into the list, so later changes to the source
        /// sequence don't reach the group.
        /// </summary>
        public MetrajGroup(string key, IEnumerable<MetrajItemViewModel> items) : base(items)
        {
            Key = key;
        }
    }
}
