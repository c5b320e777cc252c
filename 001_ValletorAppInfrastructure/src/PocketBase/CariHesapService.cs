using System.Text.Json.Serialization;

namespace Valletor.App.Infrastructure.PocketBase
{
    /// <summary>
    /// Cari hesap kaydı.
    /// </summary>
    public class CariHesapRecord : PbRecordBase
    {
        /// <summary>
        /// Project scope; the integration service matches accounts by name within this project.
        /// </summary>
        [JsonPropertyName("proje_id")]
        public string ProjeId { get; set; } = string.Empty;

        [JsonPropertyName("cari_kodu")]
        public string CariKodu { get; set; } = string.Empty;

        [JsonPropertyName("cari_adi")]
        public string CariAdi { get; set; } = string.Empty;

        /// <summary>
        /// Set to TASERON or TEDARIKCI by the integration service.
        /// </summary>
        [JsonPropertyName("cari_tipi")]
        public string CariTipi { get; set; } = string.Empty;

        [JsonPropertyName("vergi_dairesi")]
        public string? VergiDairesi { get; set; }

        [JsonPropertyName("vergi_no")]
        public string? VergiNo { get; set; }

        [JsonPropertyName("telefon")]
        public string? Telefon { get; set; }

        [JsonPropertyName("email")]
        public string? Email { get; set; }

        [JsonPropertyName("adres")]
        public string? Adres { get; set; }

        [JsonPropertyName("yetkili_kisi")]
        public string? YetkiliKisi { get; set; }

        [JsonPropertyName("banka_bilgileri")]
        public string? BankaBilgileri { get; set; }

        /// <summary>
        /// Defaults to true, matching what the integration service sends on create.
        /// </summary>
        [JsonPropertyName("aktif")]
        public bool Aktif { get; set; } = true;

        [JsonPropertyName("aciklama")]
        public string? Aciklama { get; set; }
    }

    /// <summary>
    /// API'den gelen expand verileri için yardımcı yapı.
    /// </summary>
    public class CariHesapExpand
    {
        public ProjectRecord? proje_id { get; set; }
    }
}
