/*
 * Typed models for PocketBase records of current accounts, their movements, payments and
 * collections, cheques and notes, and invoices. Each record class maps snake_case JSON fields with
 * JsonPropertyName and inherits shared record fields such as Id and CollectionId from
 * PbRecordBase. Amounts are decimals, while dates and type codes stay as strings. Read-only
 * display properties turn those strings into dd/MM/yyyy dates, Turkish lira amounts, Turkish
 * labels and hex colours. The Expand classes receive full related records only when a request asks
 * PocketBase to expand them, and CariHareketRecord.VadeTarihiDisplay reads such an expanded cheque
 * record.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Valletor.App.Infrastructure.PocketBase;

// ============================================================================
// CARİ HESAPLAR
// ============================================================================

public class CariHesapRecord : PbRecordBase
{
    /// <summary>
    /// CariHesapService filters every list and the cari_kodu uniqueness check by this project id,
    /// so an account is only visible within its own project.
    /// </summary>
    [JsonPropertyName("proje_id")]
    public string ProjeId { get; set; } = string.Empty;

    [JsonPropertyName("cari_tipi")]
    public string CariTipi { get; set; } = string.Empty; // MUSTERI, TEDARIKCI, VEREN, ALICI, DIGER

    [JsonPropertyName("cari_kodu")]
    public string CariKodu { get; set; } = string.Empty;

    [JsonPropertyName("cari_adi")]
    public string CariAdi { get; set; } = string.Empty;

    [JsonPropertyName("vergi_no")]
    public string? VergiNo { get; set; }

    [JsonPropertyName("vergi_dairesi")]
    public string? VergiDairesi { get; set; }

    [JsonPropertyName("tc_kimlik")]
    public string? TcKimlik { get; set; }

    [JsonPropertyName("telefon")]
    public string? Telefon { get; set; }

    [JsonPropertyName("email")]
    public string? Email { get; set; }

    [JsonPropertyName("adres")]
    public string? Adres { get; set; }

    [JsonPropertyName("il")]
    public string? Il { get; set; }

    [JsonPropertyName("ilce")]
    public string? Ilce { get; set; }

    [JsonPropertyName("iletisim_kisisi")]
    public string? IletisimKisisi { get; set; }

    [JsonPropertyName("iletisim_telefon")]
    public string? IletisimTelefon { get; set; }

    [JsonPropertyName("iletisim_email")]
    public string? IletisimEmail { get; set; }

    [JsonPropertyName("banka_hesap")]
    public string? BankaHesap { get; set; }

    [JsonPropertyName("yetkili_kisi")]
    public string? YetkiliKisi { get; set; }

    [JsonPropertyName("banka_bilgileri")]
    public string? BankaBilgileri { get; set; }

    [JsonPropertyName("aciklama")]
    public string? Aciklama { get; set; }

    /// <summary>
    /// The initializer makes an account built in code start active, and a response that lacks the
    /// aktif field also leaves it true.
    /// </summary>
    [JsonPropertyName("aktif")]
    public bool Aktif { get; set; } = true;
}

// ============================================================================
// CARİ HAREKETLER
// ============================================================================

public class CariHareketRecord : PbRecordBase
{
    [JsonPropertyName("cari_id")]
    public string CariId { get; set; } = string.Empty;

    [JsonPropertyName("proje_id")]
    public string ProjeId { get; set; } = string.Empty;

    [JsonPropertyName("hareket_tipi")]
    public string HareketTipi { get; set; } = string.Empty; // BORC, ALACAK

    [JsonPropertyName("evrak_tipi")]
    public string EvrakTipi { get; set; } = string.Empty; // HAKEDIS, FATURA, PESINAT, KESINTI, ODEME, TAHSILAT

    [JsonPropertyName("evrak_no")]
    public string? EvrakNo { get; set; }

    /// <summary>
    /// This is kept as text. ListByCariAsync compares it with yyyy-MM-dd strings in its range
    /// filter, and the display properties parse it.
    /// </summary>
    [JsonPropertyName("evrak_tarihi")]
    public string EvrakTarihi { get; set; } = string.Empty;

    [JsonPropertyName("aciklama")]
    public string? Aciklama { get; set; }

    /// <summary>
    /// No amount here is calculated from another; VAT, withholding and net values are stored
    /// exactly as they were received or assigned.
    /// </summary>
    [JsonPropertyName("tutar")]
    public decimal Tutar { get; set; }

    [JsonPropertyName("kdv_oran")]
    public decimal KdvOran { get; set; }

    [JsonPropertyName("kdv_tutar")]
    public decimal KdvTutar { get; set; }

    [JsonPropertyName("stopaj_oran")]
    public decimal StopajOran { get; set; }

    [JsonPropertyName("stopaj_tutar")]
    public decimal StopajTutar { get; set; }

    [JsonPropertyName("diger_kesintiler")]
    public decimal DigerKesintiler { get; set; }

    /// <summary>
    /// TutarDisplay shows this value when it is non-zero and falls back to Tutar otherwise.
    /// CreateWithHareketAsync sets both to the payment amount.
    /// </summary>
    [JsonPropertyName("net_tutar")]
    public decimal NetTutar { get; set; }

    [JsonPropertyName("vade_tarihi")]
    public string? VadeTarihi { get; set; }

    /// <summary>
    /// CariHareketService.UpdateOdemeDurumuAsync patches this together with OdenenTutar. A record
    /// built in code starts as ODENMEDI.
    /// </summary>
    [JsonPropertyName("odeme_durumu")]
    public string OdemeDurumu { get; set; } = "ODENMEDI"; // ODENMEDI, KISMI, ODENDI

    [JsonPropertyName("odenen_tutar")]
    public decimal OdenenTutar { get; set; }

    [JsonPropertyName("cek_senet_id")]
    public string? CekSenetId { get; set; }

    [JsonPropertyName("kullanici_id")]
    public string? KullaniciId { get; set; }

    /// <summary>
    /// CreateWithHareketAsync puts the created payment's Id here, which links the movement back to
    /// its payment.
    /// </summary>
    [JsonPropertyName("baglanti_id")]
    public string? BaglantiId { get; set; } // Otomatik oluşturulan hareketlerde kaynak kaydın ID'si

    /// <summary>
    /// CreateWithHareketAsync also writes "odeme", which AutoGenerationSource maps to its generic
    /// text. Any non-empty value makes IsAutoGenerated true.
    /// </summary>
    [JsonPropertyName("baglanti_tipi")]
    public string? BaglantiTipi { get; set; } // hakedis, malzeme_giris, makina_calisma

    [JsonPropertyName("dosyalar")]
    public List<string>? Dosyalar { get; set; }

    // Tarih gösterimi - dd/MM/yyyy formatında
    public string TarihDisplay
    {
        // DateTime.TryParse uses the current culture. In the output format "/" is the culture's
        // date separator, so "2024-03-05" shows as 05/03/2024, or as 05.03.2024 under tr-TR.
        // Unparseable text, including an empty string, is returned unchanged.
        get
        {
            if (DateTime.TryParse(EvrakTarihi, out var dt))
            {
                return dt.ToString("dd/MM/yyyy");
            }
            return EvrakTarihi;
        }
    }

    // Vade tarihi gösterimi - dd/MM/yyyy formatında
    public string VadeTarihiDisplay
    {
        // The movement's own due date wins. Only when it is empty is the expanded cheque's due
        // date used, and "-" is shown when both are empty. The fallback works only for lists that
        // expanded cek_senet_id, as ListByCariAsync does.
        get
        {
            // Önce hareket kaydındaki vadeyi kontrol et
            var vade = VadeTarihi;
            
            // Eğer hareket kaydında vade yoksa, ilişkili çek/senet kaydından al
            if (string.IsNullOrEmpty(vade) && Expand?.cek_senet_id != null)
            {
                vade = Expand.cek_senet_id.VadeTarihi;
            }
            
            if (string.IsNullOrEmpty(vade))
                return "-";
                
            if (DateTime.TryParse(vade, out var dt))
            {
                return dt.ToString("dd/MM/yyyy");
            }
            return vade;
        }
    }

    // Tutar gösterimi - C# number format kullan
    public string TutarDisplay => (NetTutar != default ? NetTutar : Tutar).ToString("N2", new System.Globalization.CultureInfo("tr-TR")) + "₺";

    /// <summary>
    /// tr-TR N2 formatting turns 1234.5 into "1.234,50₺". Unlike TutarDisplay, this shows NetTutar
    /// even when it is zero.
    /// </summary>
    public string NetTutarDisplay => NetTutar.ToString("N2", new System.Globalization.CultureInfo("tr-TR")) + "₺";

    // Otomatik oluşturulmuş mu?
    public bool IsAutoGenerated => !string.IsNullOrEmpty(BaglantiTipi);
    /// <summary>
    /// This is always the exact opposite of IsAutoGenerated: a null or empty BaglantiTipi counts as
    /// a manual entry.
    /// </summary>
    [JsonIgnore]
    public bool IsManual => string.IsNullOrEmpty(BaglantiTipi);

    // Evrak tipi display
    [JsonIgnore]
    public string EvrakTipiDisplay
    {
        get
        {
            if (string.IsNullOrEmpty(EvrakTipi))
                return "-";
            // Codes are ASCII, so they are lowered invariantly and "I" stays "i"; e.g. "TAHSILAT" becomes "Tahsilat".
            return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(EvrakTipi.ToLowerInvariant());
        }
    }

    // Otomatik oluşturma kaynağı
    public string AutoGenerationSource
    {
        get
        {
            // Manual movements get an empty string, so a bound label shows nothing.
            if (string.IsNullOrEmpty(BaglantiTipi))
                return string.Empty;

            return BaglantiTipi switch
            {
                "hakedis" => "Hakedişten otomatik oluşturuldu",
                "malzeme_giris" => "Malzeme girişinden otomatik oluşturuldu",
                "makina_calisma" => "Makina çalışmasından otomatik oluşturuldu",
                _ => "Otomatik oluşturuldu"
            };
        }
    }

    // Renk (borç yeşil, alacak kırmızı)
    [JsonIgnore]
    public string Renk => HareketTipi == "BORC" ? "#4CAF50" : "#F44336";

    /// <summary>
    /// This is null unless the request listed an expand parameter. Only the expanded relations are
    /// filled; ListByCariAsync, for example, leaves proje_id null.
    /// </summary>
    [JsonPropertyName("expand")]
    public CariHareketExpand? Expand { get; set; }
}

/// <summary>
/// The property names are the JSON relation keys themselves, and each one holds the full related
/// record instead of its id.
/// </summary>
public class CariHareketExpand
{
    [JsonPropertyName("cari_id")]
    public CariHesapRecord? cari_id { get; set; }

    [JsonPropertyName("proje_id")]
    public ProjectRecord? proje_id { get; set; }

    [JsonPropertyName("cek_senet_id")]
    public CekSenetRecord? cek_senet_id { get; set; }

    [JsonPropertyName("kullanici_id")]
    public PbUserRecord? kullanici_id { get; set; }
}

// ============================================================================
// ÖDEME/TAHSİLAT
// ============================================================================

public class OdemeTahsilatRecord : PbRecordBase
{
    [JsonPropertyName("cari_id")]
    public string CariId { get; set; } = string.Empty;

    [JsonPropertyName("proje_id")]
    public string? ProjeId { get; set; }
        /// <summary>
        /// Known codes get fixed Turkish labels. An unknown code is lowered, has its underscores
        /// replaced by spaces and is then title-cased in the current culture, so "POS_CIHAZI"
        /// becomes "Pos Cihazi". An empty code shows "-".
        /// </summary>
        [JsonIgnore]
    public string OdemeYontemiDisplay
        {
            get
            {
                if (string.IsNullOrEmpty(OdemeYontemi))
                    return "-";

                return OdemeYontemi switch
                {
                    "NAKIT" => "Nakit",
                    "BANKA_HAVALESI" => "Banka Havalesi/EFT",
                    "KREDI_KARTI" => "Kredi Kartı",
                    "CEK" => "Çek",
                    "SENET" => "Senet",
                    "MAHSUP" => "Mahsup",
                    _ => System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(OdemeYontemi.ToLowerInvariant().Replace("_", " "))
                };
            }
        }

    /// <summary>
    /// Every display helper treats any value other than "ODEME" as a collection, and
    /// CreateWithHareketAsync turns it into the movement's HareketTipi.
    /// </summary>
    [JsonPropertyName("islem_tipi")]
    public string IslemTipi { get; set; } = string.Empty; // ODEME, TAHSILAT

    [JsonPropertyName("odeme_yontemi")]
    public string OdemeYontemi { get; set; } = string.Empty; // NAKIT, BANKA_HAVALESI, KREDI_KARTI, CEK, SENET, MAHSUP

    [JsonPropertyName("cek_senet_id")]
    public string? CekSenetId { get; set; }

    [JsonPropertyName("islem_tarihi")]
    public string IslemTarihi { get; set; } = string.Empty;

    [JsonPropertyName("tutar")]
    public decimal Tutar { get; set; }

    [JsonPropertyName("banka_hesabi")]
    public string? BankaHesabi { get; set; }

    [JsonPropertyName("aciklama")]
    public string? Aciklama { get; set; }

    [JsonPropertyName("referans_no")]
    public string? ReferansNo { get; set; }

    /// <summary>
    /// CreateWithHareketAsync fills this only after the linked movement exists, and
    /// DeleteWithHareketAsync reads it to remove that movement.
    /// </summary>
    [JsonPropertyName("hareket_id")]
    public string? HareketId { get; set; }

    [JsonPropertyName("kullanici_id")]
    public string? KullaniciId { get; set; }

    /// <summary>
    /// The multipart upload in CreateWithHareketAsync sends the attached file under this same field
    /// name.
    /// </summary>
    [JsonPropertyName("dosyalar")]
    public List<string>? Dosyalar { get; set; }

    // Display helpers
    public bool HasDosya => Dosyalar != null && Dosyalar.Count > 0;

    /// <summary>
    /// This parses the date as the movement's TarihDisplay does, and returns unparseable text
    /// unchanged.
    /// </summary>
    public string TarihDisplay
        {
            get
            {
                if (DateTime.TryParse(IslemTarihi, out var dt))
                    return dt.ToString("dd/MM/yyyy");
                return IslemTarihi;
            }
        }

    public string TutarDisplay => Tutar.ToString("N2", new System.Globalization.CultureInfo("tr-TR")) + "₺";

    /// <summary>
    /// Any value other than "ODEME", including an empty one, is labelled "Tahsilat".
    /// </summary>
    public string IslemTipiDisplay => IslemTipi == "ODEME" ? "Ödeme" : "Tahsilat";

    [JsonIgnore]
    public string Renk => IslemTipi == "ODEME" ? "#4CAF50" : "#F44336";
}

/// <summary>
/// There are no JsonPropertyName attributes, so binding relies on the property names matching the
/// snake_case relation keys exactly.
/// </summary>
public class OdemeTahsilatExpand
{
    public CariHesapRecord? cari_id { get; set; }
    public ProjectRecord? proje_id { get; set; }
    public CekSenetRecord? cek_senet_id { get; set; }
    public CariHareketRecord? hareket_id { get; set; }
    public PbUserRecord? kullanici_id { get; set; }
}

// ============================================================================
// ÇEK VE SENETLER
// ============================================================================

public class CekSenetRecord : PbRecordBase
{
    [JsonPropertyName("cari_id")]
    public string CariId { get; set; } = string.Empty;

    [JsonPropertyName("proje_id")]
    public string ProjeId { get; set; } = string.Empty;

    [JsonPropertyName("evrak_tipi")]
    public string EvrakTipi { get; set; } = string.Empty; // CEK, SENET

    [JsonPropertyName("islem_yonu")]
    public string IslemYonu { get; set; } = string.Empty; // MUSTERI_ALDI, MUSTERI_CIRO, VERILEN_ODEME, VERILEN_CIRO

    [JsonPropertyName("cek_senet_no")]
    public string CekSenetNo { get; set; } = string.Empty;

    [JsonPropertyName("banka")]
    public string? Banka { get; set; }

    [JsonPropertyName("sube")]
    public string? Sube { get; set; }

    [JsonPropertyName("hesap_no")]
    public string? HesapNo { get; set; }

    [JsonPropertyName("tutar")]
    public decimal Tutar { get; set; }

    [JsonPropertyName("duzenlenme_tarihi")]
    public string DuzenlenmeTarihi { get; set; } = string.Empty;

    [JsonPropertyName("vade_tarihi")]
    public string VadeTarihi { get; set; } = string.Empty;

    [JsonPropertyName("tahsil_odeme_tarihi")]
    public string? TahsilOdemeTarihi { get; set; }

    /// <summary>
    /// A cheque or note created in code starts in the portfolio state. DurumDisplay passes any code
    /// it does not know through unchanged.
    /// </summary>
    [JsonPropertyName("durum")]
    public string Durum { get; set; } = "PORTFOY"; // PORTFOY, CIRO_EDILDI, TAHSIL_EDILDI, ODENDI, IADE, KARSILIKISIZ

    [JsonPropertyName("keside_eden")]
    public string? KesideEden { get; set; }

    [JsonPropertyName("ciro_edilen_firma")]
    public string? CiroEdilenFirma { get; set; }

    [JsonPropertyName("aciklama")]
    public string? Aciklama { get; set; }

    [JsonPropertyName("dosya")]
    public string? Dosya { get; set; }

    /// <summary>
    /// This is a prefix test, so both MUSTERI_ALDI and MUSTERI_CIRO qualify. An empty IslemYonu
    /// makes this and CanBePaid false.
    /// </summary>
    [JsonIgnore]
    public bool CanBeCollected => IslemYonu.StartsWith("MUSTERI");

    /// <summary>
    /// VERILEN_ODEME and VERILEN_CIRO match. The MUSTERI directions never do, so this and
    /// CanBeCollected are never both true.
    /// </summary>
    [JsonIgnore]
    public bool CanBePaid => IslemYonu.StartsWith("VERILEN");

    // Tarih gösterimi - dd/MM/yyyy formatında
    public string VadeTarihiDisplay
    {
        // Unlike the movement's VadeTarihiDisplay, an empty due date comes back as an empty
        // string, not "-".
        get
        {
            if (DateTime.TryParse(VadeTarihi, out var dt))
            {
                return dt.ToString("dd/MM/yyyy");
            }
            return VadeTarihi;
        }
    }

    public string DuzenlenmeTarihiDisplay
    {
        get
        {
            if (DateTime.TryParse(DuzenlenmeTarihi, out var dt))
            {
                return dt.ToString("dd/MM/yyyy");
            }
            return DuzenlenmeTarihi;
        }
    }

    public string TahsilOdemeTarihiDisplay
    {
        get
        {
            // A cheque that has not been collected or paid yet has no date, so "-" is shown.
            if (string.IsNullOrEmpty(TahsilOdemeTarihi))
                return "-";
            
            if (DateTime.TryParse(TahsilOdemeTarihi, out var dt))
            {
                return dt.ToString("dd/MM/yyyy");
            }
            return TahsilOdemeTarihi;
        }
    }

    // Tutar gösterimi - C# number format kullan
    public string TutarDisplay => Tutar.ToString("N2", new System.Globalization.CultureInfo("tr-TR")) + "₺";

    /// <summary>
    /// Any code other than "CEK", including an empty one, is labelled "Senet".
    /// </summary>
    public string EvrakTipiDisplay => EvrakTipi == "CEK" ? "Çek" : "Senet";

    // Açıklama kontrolü
    public bool HasAciklama => !string.IsNullOrEmpty(Aciklama);

    // Dosya kontrolü
    public bool HasDosya => !string.IsNullOrEmpty(Dosya);

    public string DurumDisplay => Durum switch
    {
        "PORTFOY" => "Portföyde",
        "CIRO_EDILDI" => "Ciro Edildi",
        "TAHSIL_EDILDI" => "Tahsil Edildi",
        "ODENDI" => "Ödendi",
        "IADE" => "İade",
        "KARSILIKISIZ" => "Karşılıksız",
        _ => Durum
    };

    /// <summary>
    /// Cheques given out show green, and all other directions, including an empty one, show red.
    /// </summary>
    [JsonIgnore]
    public string Renk => IslemYonu.StartsWith("VERILEN") ? "#4CAF50" : "#F44336";
}

/// <summary>
/// These names match the relation keys without attributes, as in OdemeTahsilatExpand.
/// </summary>
public class CekSenetExpand
{
    public CariHesapRecord? cari_id { get; set; }
    public ProjectRecord? proje_id { get; set; }
}

// ============================================================================
// FATURA EVRAKLARI
// ============================================================================

public class FaturaEvrakRecord : PbRecordBase
{
    [JsonPropertyName("cari_id")]
    public string CariId { get; set; } = string.Empty;

    [JsonPropertyName("proje_id")]
    public string ProjeId { get; set; } = string.Empty;

    [JsonPropertyName("fatura_no")]
    public string FaturaNo { get; set; } = string.Empty;

    [JsonPropertyName("fatura_tarihi")]
    public string FaturaTarihi { get; set; } = string.Empty;

    [JsonPropertyName("fatura_tipi")]
    public string FaturaTipi { get; set; } = string.Empty; // SATIS, ALIS, SATIS_IADE, ALIS_IADE

    /// <summary>
    /// The invoice lines are stored in a single string field, not as a typed list.
    /// </summary>
    [JsonPropertyName("kalemler")]
    public string? Kalemler { get; set; }

    [JsonPropertyName("ara_toplam")]
    public decimal AraToplam { get; set; }

    [JsonPropertyName("kdv_toplam")]
    public decimal KdvToplam { get; set; }

    /// <summary>
    /// The subtotal, VAT and grand total are stored values. Nothing here checks that GenelToplam
    /// equals AraToplam plus KdvToplam.
    /// </summary>
    [JsonPropertyName("genel_toplam")]
    public decimal GenelToplam { get; set; }

    [JsonPropertyName("aciklama")]
    public string? Aciklama { get; set; }

    /// <summary>
    /// This is a list of file names, unlike CekSenetRecord, which holds a single Dosya string.
    /// </summary>
    [JsonPropertyName("dosya")]
    public List<string>? Dosya { get; set; }

    [JsonPropertyName("hareket_id")]
    public string? HareketId { get; set; }
}

public class FaturaEvrakExpand
{
    public CariHesapRecord? cari_id { get; set; }
    public ProjectRecord? proje_id { get; set; }
    public CariHareketRecord? hareket_id { get; set; }
}

/// <summary>
/// An invoice line with snake_case JSON names. Tutar is a stored value and is not derived here from
/// Miktar and BirimFiyat.
/// </summary>
public class FaturaKalemDto
{
    [JsonPropertyName("kalem_adi")]
    public string KalemAdi { get; set; } = string.Empty;

    [JsonPropertyName("miktar")]
    public decimal Miktar { get; set; }

    [JsonPropertyName("birim")]
    public string Birim { get; set; } = string.Empty;

    [JsonPropertyName("birim_fiyat")]
    public decimal BirimFiyat { get; set; }

    [JsonPropertyName("kdv_oran")]
    public decimal KdvOran { get; set; }

    [JsonPropertyName("tutar")]
    public decimal Tutar { get; set; }
}
