/*
 * Models one file record of a project, keeping the stored file names as a list and adding two
 * computed helpers that are neither written to nor read from JSON.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valletor.App.Infrastructure.PocketBase
{
    public record ProjeDosyaRecord
    {
        [JsonPropertyName("id")] public string Id { get; set; } = "";
        [JsonPropertyName("collectionId")] public string CollectionId { get; set; } = "";
        [JsonPropertyName("collectionName")] public string CollectionName { get; set; } = "";
        [JsonPropertyName("created")] public string Created { get; set; } = "";
        [JsonPropertyName("updated")] public string Updated { get; set; } = "";
        
        [JsonPropertyName("proje_id")] public string ProjeId { get; set; } = "";
        [JsonPropertyName("klasor_id")] public string KlasorId { get; set; } = "";
        [JsonPropertyName("dosya_adi")] public string DosyaAdi { get; set; } = "";
        [JsonPropertyName("dosya")] public List<string> DosyaListesi { get; set; } = new(); // store files list
        [JsonPropertyName("kategori")] public string Kategori { get; set; } = "Proje";
        [JsonPropertyName("aciklama")] public string Aciklama { get; set; } = "";

        [JsonIgnore]
        public string MainFile => DosyaListesi?.Count > 0 ? DosyaListesi[0] : "";

        [JsonIgnore]
        public string Extension
        {
            get
            {
                var fileName = MainFile;
                if (string.IsNullOrEmpty(fileName)) return "";
                // Takes the text after the last dot, lowercased: "plan.v2.PDF" gives "pdf". A name
                // with no dot, or one ending in a dot, gives an empty string.
                var idx = fileName.LastIndexOf('.');
                return idx >= 0 ? fileName[(idx + 1)..].ToLowerInvariant() : "";
            }
        }
    }
}
