/*
 * Maps one folder record from PocketBase JSON by its snake_case field names; fields absent from
 * the JSON keep the defaults set here.
 */
using System.Text.Json.Serialization;

namespace Valletor.App.Infrastructure.PocketBase;

public record DosyaKlasorRecord
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = "";

    [JsonPropertyName("collectionId")]
    public string CollectionId { get; set; } = "";

    [JsonPropertyName("collectionName")]
    public string CollectionName { get; set; } = "";

    [JsonPropertyName("created")]
    public string Created { get; set; } = "";

    [JsonPropertyName("updated")]
    public string Updated { get; set; } = "";

    [JsonPropertyName("proje_id")]
    public string ProjeId { get; set; } = "";

    [JsonPropertyName("klasor_adi")]
    public string KlasorAdi { get; set; } = "";

    /// <summary>
    /// This is nullable with no default, so a missing value stays null, unlike the other optional
    /// strings, which start with preset values.
    /// </summary>
    [JsonPropertyName("ust_klasor")]
    public string? UstKlasorId { get; set; }

    [JsonPropertyName("renk")]
    public string? Renk { get; set; } = "#333333";

    [JsonPropertyName("icon")]
    public string? Icon { get; set; } = "folder";

    /// <summary>
    /// When the field is absent, Sira is 0.
    /// </summary>
    [JsonPropertyName("sira")]
    public int Sira { get; set; }

    [JsonPropertyName("baglam_id")]
    public string? BaglamId { get; set; } = "";

    [JsonPropertyName("baglam_tipi")]
    public string? BaglamTipi { get; set; } = "genel";
}
