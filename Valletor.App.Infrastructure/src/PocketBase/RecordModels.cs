/*
 * Defines the base fields every PocketBase record carries and the hakedis record with its expanded
 * relations. PbRecordBase raises PropertyChanged only through OnPropertyChanged, and none of the
 * auto-properties here call it, so setting them raises no event.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace Valletor.App.Infrastructure.PocketBase;

public class PbRecordBase : System.ComponentModel.INotifyPropertyChanged
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("collectionId")]
    public string CollectionId { get; set; }

    [JsonPropertyName("collectionName")]
    public string CollectionName { get; set; }

    [JsonPropertyName("created")]
    public string Created { get; set; }

    [JsonPropertyName("updated")]
    public string Updated { get; set; }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills name with the calling member's name when the caller passes none.
    /// </summary>
    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
    {
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
    }
}

public class HakedisRecord : PbRecordBase
{
    [JsonPropertyName("proje_id")]
    public string ProjeId { get; set; } = "";

    [JsonPropertyName("taseron_id")]
    public string TaseronId { get; set; } = "";

    [JsonPropertyName("anlasma_id")]
    public string AnlasmaId { get; set; } = "";

    /// <summary>
    /// Has no default, unlike the other ids, so it stays null unless the reply sets it.
    /// </summary>
    [JsonPropertyName("metraj_id")]
    public string MetrajId { get; set; }

    [JsonPropertyName("tutar")]
    public double Tutar { get; set; }

    [JsonPropertyName("tarih")]
    public string Tarih { get; set; } = "";

    [JsonPropertyName("aciklama")]
    public string Aciklama { get; set; } = "";

    [JsonPropertyName("miktar")]
    public double Miktar { get; set; } = 0.0;

    [JsonPropertyName("kdv_ekle")]
    public bool KdvEkle { get; set; } = false;

    /// <summary>
    /// Filled only when the request asked for expand, as ListByProjeAsync does; otherwise null.
    /// </summary>
    [JsonPropertyName("expand")]
    public HakedisExpand Expand { get; set; }
}

/// <summary>
/// Each property is keyed by the relation field's name, because PocketBase nests expanded records
/// under the field that points to them.
/// </summary>
public class HakedisExpand
{
    [JsonPropertyName("taseron_id")]
    public TaseronRecord Taseron { get; set; }

    [JsonPropertyName("anlasma_id")]
    public TaseronAnlasmaRecord Anlasma { get; set; }

    [JsonPropertyName("metraj_id")]
    public MetrajRecord Metraj { get; set; }
}
