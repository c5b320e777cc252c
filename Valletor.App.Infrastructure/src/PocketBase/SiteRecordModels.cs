/*
 * Maps the PocketBase collections used by the site screens onto plain C# classes. System.Text.Json
 * fills these classes from record JSON, and each snake_case key is bound with JsonPropertyName to
 * a property, most of them nullable. Records point at each other through id strings such as
 * proje_id or taseron_id. A matching Expand class receives the full related record under the same
 * key when the response includes it. Properties marked JsonIgnore are read-only display helpers
 * computed from those fields, so serializing a record leaves them out. Dates stay as strings and
 * are parsed with DateTime.TryParse under the current culture only when displayed, and
 * ImalatRecord alone raises change notifications from its setters so bound views refresh derived
 * text and colours.
 */
using System;
using System.Text.Json.Serialization;
using System.Collections.Generic;
using System.ComponentModel;

namespace Valletor.App.Infrastructure.PocketBase
{
    /// <summary>
    /// Kullanıcı kaydı (users collection) - PocketBase auth collection
    /// </summary>
    public class PbUserRecord : PbRecordBase
    {
        /// <summary>
        /// Name drives DisplayName below: when it is null or empty the email is shown, and when
        /// both are missing the fixed text Kullanıcı is shown; a name of only spaces is not empty
        /// and is returned as it is.
        /// </summary>
        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("avatar")]
        public string? Avatar { get; set; }

        [JsonPropertyName("email")]
        public string? Email { get; set; }

        // Şirket
        [JsonPropertyName("sirket_id")]
        public string? SirketId { get; set; }

        [JsonPropertyName("registered_device_id")]
        public string? RegisteredDeviceId { get; set; }

        [JsonPropertyName("registered_device_name")]
        public string? RegisteredDeviceName { get; set; }

        /// <summary>
        /// The JSON key is device_platform while the property is RegisteredPlatform, so a rename on
        /// either side leaves the value null without any error, because unmatched keys are skipped.
        /// </summary>
        [JsonPropertyName("device_platform")]
        public string? RegisteredPlatform { get; set; }

        /// <summary>
        /// Kept as the raw server string; nothing in this class parses it.
        /// </summary>
        [JsonPropertyName("device_registered_at")]
        public string? DeviceRegisteredAt { get; set; }

        [JsonPropertyName("last_seen_at")]
        public string? DeviceLastSeen { get; set; }

        // Helper property
        [JsonIgnore]
        public string DisplayName => string.IsNullOrEmpty(Name) ? (Email ?? "Kullanıcı") : Name;
    }


    /// <summary>
    /// The collection key ad is exposed here as Title, while the other classes in this file keep
    /// the name Ad for the same key.
    /// </summary>
    public class ProjectRecord : PbRecordBase
    {
        [JsonPropertyName("ad")]
        public string? Title { get; set; }
        [JsonPropertyName("lokasyon")]
        public string? Lokasyon { get; set; }
        [JsonPropertyName("durum")]
        public string? Durum { get; set; } // active, archived

        [JsonPropertyName("resim")]
        public string? Resim { get; set; }

        /// <summary>
        /// AdaParsel, InsaatAlani, PeyzajAlani and YapiDenetim start as empty strings rather than
        /// null, so a record built in code serializes these keys as "".
        /// </summary>
        [JsonPropertyName("ada_parsel")]
        public string AdaParsel { get; set; } = "";

        [JsonPropertyName("insaat_alani")]
        public string InsaatAlani { get; set; } = ""; // Text tipinde olduğu için string

        [JsonPropertyName("peyzaj_alani")]
        public string PeyzajAlani { get; set; } = "";

        [JsonPropertyName("yapi_denetim")]
        public string YapiDenetim { get; set; } = "";

        // PocketBase'deki 'sirket_id' ile buradaki 'SirketId' aynı olmalı
        [JsonPropertyName("sirket_id")]
        public string? SirketId { get; set; }

        [JsonPropertyName("baslangic_tarihi")]
        public string? BaslangicTarihi { get; set; }

        /// <summary>
        /// True only when Resim holds a non-empty file name, so a view can hide the image when the
        /// field is null or "".
        /// </summary>
        [JsonIgnore]
        public bool HasResim => !string.IsNullOrEmpty(Resim);
    }

    public class TaseronRecord : PbRecordBase
    {
        [JsonPropertyName("firma_adi")]
        public string? FirmaAdi { get; set; }
        [JsonPropertyName("yetkili")]
        public string? Yetkili { get; set; }
        [JsonPropertyName("telefon")]
        public string? Telefon { get; set; }
        /// <summary>
        /// Holds related records only when the request asked PocketBase to expand them; otherwise
        /// it stays unset.
        /// </summary>
        [JsonPropertyName("expand")]
        public TaseronExpand Expand { get; set; }
    }
    public class TaseronExpand
    {
    }

    public class TaseronAnlasmaRecord : PbRecordBase
    {
        /// <summary>
        /// Stores only the id of the subcontractor; the full TaseronRecord arrives separately in
        /// Expand.Taseron when that relation is expanded.
        /// </summary>
        [JsonPropertyName("taseron_id")]
        public string TaseronId { get; set; }

        [JsonPropertyName("is_konusu")]
        public string? IsKonusu { get; set; }

        /// <summary>
        /// Read by the unit-price path of GoruntulenenFiyat; GoturuBedel is read instead when
        /// AnlasmaTuru is goturu.
        /// </summary>
        [JsonPropertyName("birim_fiyat")]
        public double? BirimFiyat { get; set; }

        [JsonPropertyName("birim")]
        public string? Birim { get; set; }

        [JsonPropertyName("tarih")]
        public string? Tarih { get; set; } // Burada "2025-01-20" tutuyoruz.

        [JsonPropertyName("expand")]
        public TaseronAnlasmaExpand Expand { get; set; }

        /// <summary>
        /// "metraj", "goturu"
        /// </summary>
        [JsonPropertyName("anlasma_turu")]
        public string AnlasmaTuru { get; set; }

        /// <summary>
        /// Götürü bedel
        /// </summary>
        [JsonPropertyName("goturu_bedel")]
        public double? GoturuBedel { get; set; }

        // Ekranda doğru görünmesi için yardımcı (Helper) özellikler:

        [JsonIgnore]
        public string GoruntulenenFiyat
        {
            get
            {
                // Only the exact lowercase value goturu selects the lump-sum text; metraj,
                // yevmiye, null and any other value fall through to the unit-price form. A missing
                // amount prints as 0, and GoturuBedel 15000 becomes 15.000,00 ₺ under Turkish
                // culture settings.
                if (AnlasmaTuru == "goturu")
                    return $"{GoturuBedel ?? 0:N2} ₺";

                // Example: BirimFiyat 12.5 and Birim m2 give 12,50 ₺ / m2 under Turkish settings;
                // a blank or whitespace-only Birim is replaced by a dash.
                return $"{BirimFiyat ?? 0:N2} ₺ / {(string.IsNullOrWhiteSpace(Birim) ? "-" : Birim)}";
            }
        }

        [JsonIgnore]
        public string TurDisplay
        {
            get
            {
                // Matches are case-sensitive; null or any unlisted value yields an empty string,
                // so the label disappears instead of showing the raw code.
                switch (AnlasmaTuru)
                {
                    case "goturu": return "GÖTÜRÜ";
                    case "yevmiye": return "YEVMİYE";
                    case "metraj": return "METRAJ";
                    default: return "";
                }
            }
        }

        [JsonIgnore]
        public string GoruntulenenTarih
        {
            get
            {
                // Null, empty and whitespace-only dates show a dash.
                if (string.IsNullOrWhiteSpace(Tarih))
                    return "-";

                // A parsable value such as 2025-01-20 is reformatted to 20.01.2025; text that does
                // not parse is returned unchanged rather than hidden.
                if (DateTime.TryParse(Tarih, out var parsed))
                    return parsed.ToString("dd.MM.yyyy");

                return Tarih;
            }
        }



    }

    /// <summary>
    /// The property is named Taseron but is bound to the taseron_id key, because PocketBase returns
    /// expanded relations under the relation field name.
    /// </summary>
    public class TaseronAnlasmaExpand
    {
        [JsonPropertyName("taseron_id")]
        public TaseronRecord? Taseron { get; set; }
    }

    /// <summary>
    /// Top level of the location chain that ImalatRecord.TamKonum walks: a mesken points to a mahal
    /// through mahal_id, an oda to a mesken through mesken_id, and an imalat to an oda through
    /// oda_id.
    /// </summary>
    public class MahalRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string ProjeId { get; set; }

        [JsonPropertyName("ad")]
        public string Ad { get; set; }
    }

   

    

    public class MeskenRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string? ProjeId { get; set; }
        [JsonPropertyName("mahal_id")]
        public string? MahalId { get; set; }
        [JsonPropertyName("ad")]
        public string? Ad { get; set; }
        /// <summary>
        /// Filled with the MahalRecord only when mahal_id was expanded; TamKonum reads it two
        /// levels down from an imalat.
        /// </summary>
        [JsonPropertyName("expand")]
        public MeskenExpand? Expand { get; set; }
    }
    public class MeskenExpand
    {
        [JsonPropertyName("mahal_id")]
        public MahalRecord? Mahal { get; set; }
    }

    public class OdaRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string? ProjeId { get; set; }
        [JsonPropertyName("mesken_id")]
        public string? MeskenId { get; set; }
        [JsonPropertyName("ad")]
        public string? Ad { get; set; }
        /// <summary>
        /// Carries the parent MeskenRecord, whose own Expand in turn carries the mahal, giving the
        /// nested path that TamKonum follows.
        /// </summary>
        [JsonPropertyName("expand")]
        public OdaExpand? Expand { get; set; }
    }
    public class OdaExpand
    {
        [JsonPropertyName("mesken_id")]
        public MeskenRecord? Mesken { get; set; }
    }

    public class ImalatRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string? ProjeId { get; set; }
        [JsonPropertyName("oda_id")]
        public string? OdaId { get; set; }
        [JsonPropertyName("taseron_id")]
        public string? TaseronId { get; set; }
        [JsonPropertyName("ad")]
        public string? Ad { get; set; }  // "Mutfak-Döşeme"

        /// <summary>
        /// Backing field, so the setter can compare the old and new values before raising
        /// notifications.
        /// </summary>
        private string? _durum; // Arka plan değişkeni
        [JsonPropertyName("durum")]
        public string? Durum // 'string' olarak bildirildi
        {
            get => _durum;
            set
            {
                // Comparing first skips notifications when the same text is assigned again, for
                // example when a reload brings back an unchanged record; string inequality here
                // compares by value.
                if (_durum != value)
                {
                    _durum = value;

                    // BU SATIRLAR ÇOK KRİTİK: 
                    // UI'a diyoruz ki "Durum değişti, renk bilgisini de güncelle!"
                    OnPropertyChanged(nameof(Durum));
                    // DurumColor and DurumBackground have no storage of their own and are
                    // recomputed from Durum, so without these two calls a bound view would keep
                    // the previous colours after a status change.
                    OnPropertyChanged(nameof(DurumColor));       // Yazı rengi
                    OnPropertyChanged(nameof(DurumBackground));  // Arka plan rengi
                }
            }
        }

        [JsonPropertyName("not")]
        public string? Not { get; set; }

        [JsonPropertyName("son_guncelleyen_id")]
        public string? SonGuncelleyenId { get; set; } // Kimliği (ID)

        private string? _sonGuncellemeTarihi; // Arka plan değişkeni

        [JsonPropertyName("son_guncelleme_tarihi")]
        public string? SonGuncellemeTarihi
        {
            get => _sonGuncellemeTarihi;
            set
            {
                if (_sonGuncellemeTarihi != value)
                {
                    _sonGuncellemeTarihi = value;

                    // Veri (Tarih) set edilince, otomatik olarak ekranı güncelle:
                    OnPropertyChanged(nameof(SonGuncellemeTarihi)); // XAML belki buna bakar
                    // SonIslemBilgisi and SonIslemTarihiDisplay both read this date, so they are
                    // raised here; SonIslemYapan depends only on Expand and is raised by that
                    // setter instead.
                    OnPropertyChanged(nameof(SonIslemBilgisi));     // String özeti yeniden hesapla!
                    OnPropertyChanged(nameof(SonIslemTarihiDisplay));
                }
            }
        }

        [JsonPropertyName("resim")]
        public string? Resim { get; set; } // İmalatın örnek/röper fotoğrafı
        [JsonPropertyName("plan_baslangic")]
        public string? PlanBaslangic { get; set; } // Planlanan Başlangıç
        [JsonPropertyName("plan_bitis")]
        public string? PlanBitis { get; set; }     // Planlanan Bitiş

        private ImalatExpand? _expand;
        [JsonPropertyName("expand")]
        public ImalatExpand? Expand
        {
            get => _expand;
            set
            {
                // ImalatExpand does not override equality, so this is a reference comparison:
                // assigning a new expand object with identical contents still raises every
                // notification below.
                if (_expand != value) // Tam 'if (_durum != value)' gibi
                {
                    _expand = value;
                    OnPropertyChanged(nameof(Expand));
                    // These helpers read through Expand, so replacing it is the only point where
                    // their text can change without any base field changing.
                    OnPropertyChanged(nameof(SonIslemYapan));
                    OnPropertyChanged(nameof(SonIslemBilgisi));
                    OnPropertyChanged(nameof(TaseronAdi));
                    OnPropertyChanged(nameof(TamKonum));
                }
            }
        }

        /// <summary>
        /// Falls back to the fixed text when either the expand or its taseron is missing, which is
        /// also the result when the record was loaded without expanding taseron_id.
        /// </summary>
        [JsonIgnore]
        public string TaseronAdi => Expand?.Taseron?.FirmaAdi ?? "Taşeron Atanmamış";
        [JsonIgnore]
        public bool HasResim => !string.IsNullOrEmpty(Resim);
        [JsonIgnore]
        public bool HasNot => !string.IsNullOrEmpty(Not);

        /// <summary>
        /// Each segment walks its own null-conditional chain, so missing levels show ?
        /// independently. Mahal A Blok, mesken Daire 3 and oda Mutfak give A Blok • Daire 3 •
        /// Mutfak, while an oda expanded without its mesken gives ? • ? • Mutfak. The first two
        /// parts appear only when oda_id was expanded down through mesken_id and mahal_id.
        /// </summary>
        [JsonIgnore]
        public string TamKonum =>
            $"{Expand?.Oda?.Expand?.Mesken?.Expand?.Mahal?.Ad ?? "?"} • {Expand?.Oda?.Expand?.Mesken?.Ad ?? "?"} • {Expand?.Oda?.Ad ?? "?"}";

        [JsonIgnore]
        public string SonIslemBilgisi
        {
            get
            {
                // Without a date the summary reports no activity even if an updater is expanded;
                // the name is looked up only after this check.
                if (string.IsNullOrEmpty(SonGuncellemeTarihi)) return "İşlem yok";

                // Goes through the user's DisplayName, so the name falls back to email and then to
                // Kullanıcı; Bilinmeyen appears only when the user record was not expanded.
                var isim = Expand?.SonGuncelleyen?.DisplayName ?? "Bilinmeyen";

                // Tarihi okunaklı yap
                if (DateTime.TryParse(SonGuncellemeTarihi, out var tarih))
                {
                    // ToLocalTime treats a parsed value with no offset, whose Kind is Unspecified,
                    // as UTC; a string ending in Z is already converted to local time by TryParse
                    // and passes through unchanged. The year is dropped, so 2025-03-05 14:30
                    // prints as 05.03 14:30 after the name.
                    return $"{isim} • {tarih.ToLocalTime():dd.MM HH:mm}";
                }
                // An unparsable date still shows who made the change, only without a time.
                return isim;
            }
        }

        // İmalat durumuna göre ekrandaki renkleri ayarlamak için:
        [JsonIgnore]
        public string DurumColor => Durum switch
        {
            "YAPILMADI" => "#FF5252",  // Kırmızı (Yazı)
            "YAPILIYOR" => "#FFAB40",  // Turuncu (Yazı)
            "YAPILDI" => "#69F0AE",    // Yeşil (Yazı)
            _ => "#BDBDBD"            // Gri (Yazı)
        };

        /// <summary>
        /// Values are ARGB hex strings for binding. Both switches list the same statuses so text
        /// and background colours stay paired, and any other status, null included, gets grey text
        /// on a transparent background.
        /// </summary>
        [JsonIgnore]
        public string DurumBackground => Durum switch
        {
            "YAPILMADI" => "#1AFF5252", // Kırmızı (%10 Opaklık - Askada Silik)
            "YAPILIYOR" => "#1AFFAB40", // Turuncu (%10)
            "YAPILDI" => "#1A69F0AE",   // Yeşil (%10)
            _ => "Transparent"         // Şeffaf
        };

        /// <summary>
        /// Unlike SonIslemBilgisi, this ignores whether a date exists and returns a dash only when
        /// the updater was not expanded.
        /// </summary>
        [JsonIgnore]
        public string SonIslemYapan => Expand?.SonGuncelleyen?.DisplayName ?? "-";

        [JsonIgnore]
        public string SonIslemTarihiDisplay
        {
            get
            {
                // TryParse returns false for null, so a missing date shows a dash; this path does
                // not call ToLocalTime, unlike SonIslemBilgisi.
                if (DateTime.TryParse(SonGuncellemeTarihi, out var date))
                    return date.ToString("dd.MM.yyyy");
                return "-";
            }
        }
    }

    /// <summary>
    /// Each property receives the full related record under the relation key it expands; Oda
    /// carries its own Expand, which allows the nested location chain.
    /// </summary>
    public class ImalatExpand
    {
        [JsonPropertyName("taseron_id")]
        public TaseronRecord? Taseron { get; set; }
        [JsonPropertyName("son_guncelleyen_id")]
        public PbUserRecord? SonGuncelleyen { get; set; }
        [JsonPropertyName("oda_id")]
        public OdaRecord? Oda { get; set; }
    }
    /// <summary>
    /// Beton takip kaydı (beton_takip collection)
    /// </summary>
    public class BetonTakipRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string? ProjeId { get; set; }

        [JsonPropertyName("taseron_id")]
        public string? TaseronId { get; set; }

        [JsonPropertyName("tarih")]
        public string? Tarih { get; set; }

        [JsonPropertyName("imalat_yeri")]
        public string? ImalatYeri { get; set; }

        [JsonPropertyName("kisim")]
        public string? Kisim { get; set; }

        [JsonPropertyName("beton_sinifi")]
        public string? BetonSinifi { get; set; }

        /// <summary>
        /// Labelled in cubic metres by MiktarDisplay; a missing value is shown as zero with one
        /// decimal instead of being hidden.
        /// </summary>
        [JsonPropertyName("beton_miktari")]
        public double? BetonMiktari { get; set; }

        /// <summary>
        /// İrsaliye fotoğrafı veya dosyası
        /// </summary>
        [JsonPropertyName("dosya")]
        public string? Dosya { get; set; }

        [JsonPropertyName("expand")]
        public BetonTakipExpand? Expand { get; set; }

        // Helper properties
        [JsonIgnore]
        public string TaseronAdi => Expand?.Taseron?.FirmaAdi ?? "-";

        [JsonIgnore]
        public string TarihDisplay
        {
            get
            {
                // Only the date part is shown; an unparsable or missing value becomes a dash, not
                // the raw text.
                if (DateTime.TryParse(Tarih, out var date))
                    return date.ToString("dd.MM.yyyy");
                return "-";
            }
        }

        [JsonIgnore]
        public string MiktarDisplay => $"{BetonMiktari ?? 0:N1} m³";

        /// <summary>
        /// Lets the view show or hide the attachment link depending on whether a file name is
        /// present.
        /// </summary>
        [JsonIgnore]
        public bool HasDosya => !string.IsNullOrEmpty(Dosya);
    }

    /// <summary>
    /// Beton takip expand
    /// </summary>
    public class BetonTakipExpand
    {
        [JsonPropertyName("taseron_id")]
        public TaseronRecord? Taseron { get; set; }
    }

    /// <summary>
    /// Proje notu kaydı
    /// </summary>
    public class ProjeNotuRecord : PbRecordBase
    {
        /// <summary>
        /// ProjeId, YazanId and Icerik default to empty strings, so a note built in code sends ""
        /// rather than null for these keys.
        /// </summary>
        [JsonPropertyName("proje_id")]
        public string ProjeId { get; set; } = "";

        [JsonPropertyName("yazan_id")]
        public string YazanId { get; set; } = "";

        [JsonPropertyName("icerik")]
        public string Icerik { get; set; } = "";

        [JsonPropertyName("tur")]
        public string Tur { get; set; } = "Genel"; // Genel, Kisisel

        [JsonPropertyName("expand")]
        public ProjeNotuExpand? Expand { get; set; }

        // Helper: Ekranda gösterilecek kişi adı
        [JsonIgnore]
        public string YazanBilgisi
        {
            get
            {
                // Exact, case-sensitive match: a Kisisel note hides the author name even when
                // yazan_id is expanded, while every other type, Genel included, shows the author
                // or Bilinmeyen.
                if (Tur == "Kisisel") return "Sadece ben görebilirim";
                return Expand?.Yazan?.DisplayName ?? "Bilinmeyen";
            }
        }
    }

    public class ProjeNotuExpand
    {
        [JsonPropertyName("yazan_id")]
        public PbUserRecord? Yazan { get; set; }
    }

    /// <summary>
    /// Makina çalışma kaydı (makina_calisma collection)
    /// </summary>
    public class MakinaCalismaRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string? ProjeId { get; set; }

        [JsonPropertyName("taseron_id")]
        public string? TaseronId { get; set; }

        [JsonPropertyName("makina_anlasma_id")]
        public string? MakinaAnlasmaId { get; set; }

        [JsonPropertyName("aciklama")]
        public string? Aciklama { get; set; }

        [JsonPropertyName("calisma_suresi")]
        public double? CalismaSuresi { get; set; }

        [JsonPropertyName("toplam_tutar")]
        public double? ToplamTutar { get; set; }

        [JsonPropertyName("calisma_tarihi")]
        public string? CalismaTarihi { get; set; }

        /// <summary>
        /// A list because the field can hold several uploaded receipt files; the helpers below use
        /// only the first one.
        /// </summary>
        [JsonPropertyName("fis_dosyasi")]
        public List<string>? FisDosyasi { get; set; }

        [JsonPropertyName("expand")]
        public MakinaCalismaExpand? Expand { get; set; }


        [JsonIgnore]
        public bool HasDosya => FisDosyasi != null && FisDosyasi.Count > 0;

        /// <summary>
        /// HasDosya has already checked that the list exists and has an element, so index 0 is
        /// present; otherwise null is returned.
        /// </summary>
        [JsonIgnore]
        public string? FirstFile => HasDosya ? FisDosyasi![0] : null;

        [JsonIgnore]
        public string TaseronAdi => Expand?.Taseron?.FirmaAdi ?? "Taşeron Yok";

        /// <summary>
        /// The machine agreement is read as a TaseronAnlasmaRecord, so its work subject IsKonusu
        /// serves as the machine name.
        /// </summary>
        [JsonIgnore]
        public string MakinaAdi => Expand?.MakinaAnlasma?.IsKonusu ?? "Makina Bilgisi Yok";

        [JsonIgnore]
        public string TarihDisplay
        {
            get
            {
                // Unlike BetonTakipRecord.TarihDisplay, an unparsable date is shown as its raw
                // text, and only null becomes a dash.
                if (DateTime.TryParse(CalismaTarihi, out var dt))
                    return dt.ToString("dd.MM.yyyy");
                return CalismaTarihi ?? "-";
            }
        }
    }

    /// <summary>
    /// Makina çalışma expand
    /// </summary>
    public class MakinaCalismaExpand
    {
        [JsonPropertyName("taseron_id")]
        public TaseronRecord? Taseron { get; set; }

        /// <summary>
        /// Typed as TaseronAnlasmaRecord, so an expanded machine agreement brings the same pricing
        /// and date helpers as a subcontractor agreement.
        /// </summary>
        [JsonPropertyName("makina_anlasma_id")]
        public TaseronAnlasmaRecord? MakinaAnlasma { get; set; }
    }

    // ============================================================
    // MALZEME YÖNETİMİ MODELLERİ
    // ============================================================

    /// <summary>
    /// Malzeme kataloğu (malzemeler collection)
    /// </summary>
    public class MalzemeRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string? ProjeId { get; set; }

        [JsonPropertyName("malzeme_adi")]
        public string? MalzemeAdi { get; set; }

        /// <summary>
        /// m³, Adet, Ton, m, m², kg, Paket, Kutu, vb.
        /// </summary>
        [JsonPropertyName("birim")]
        public string? Birim { get; set; }

        /// <summary>
        /// Beton, Çelik, Elektrik, Sıhhi Tesisat, Mekanik, Zemin, İzolasyon, vb.
        /// </summary>
        [JsonPropertyName("kategori")]
        public string? Kategori { get; set; }

        [JsonPropertyName("min_stok")]
        public double? MinStok { get; set; }

        [JsonPropertyName("birim_fiyat")]
        public double? BirimFiyat { get; set; }

        [JsonPropertyName("lokasyon")]
        public string? Lokasyon { get; set; }

        [JsonPropertyName("stok_miktari")]
        public double? StokMiktari { get; set; }

        [JsonPropertyName("aciklama")]
        public string? Aciklama { get; set; }
    }

    /// <summary>
    /// Malzeme giriş kaydı GENEL ve TAŞERONA GÖRE (malzeme_giris collection)
    /// </summary>
    public class MalzemeGirisRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string? ProjeId { get; set; }

        [JsonPropertyName("malzeme_id")]
        public string? MalzemeId { get; set; }

        [JsonPropertyName("miktar")]
        public double? Miktar { get; set; }

        [JsonPropertyName("birim_fiyat")]
        public double? BirimFiyat { get; set; }

        /// <summary>
        /// Stored as its own field next to Miktar and BirimFiyat; nothing here recalculates it from
        /// them.
        /// </summary>
        [JsonPropertyName("toplam_tutar")]
        public double? ToplamTutar { get; set; }

        [JsonPropertyName("tedarikci")]
        public string? Tedarikci { get; set; }

        [JsonPropertyName("irsaliye_no")]
        public string? IrsaliyeNo { get; set; }

        [JsonPropertyName("tarih")]
        public string? Tarih { get; set; }

        [JsonPropertyName("aciklama")]
        public string? Aciklama { get; set; }

        /// <summary>
        /// İrsaliye veya fatura dosyası
        /// </summary>
        [JsonPropertyName("dosya")]
        public string? Dosya { get; set; }

        /// <summary>
        /// Shares MalzemeExpand with the exit and contract records, so all three reach the catalog
        /// entry through Expand.Malzeme.
        /// </summary>
        [JsonPropertyName("expand")]
        public MalzemeExpand? Expand { get; set; }
    }

    /// <summary>
    /// Malzeme çıkış kaydı (malzeme_cikis collection)
    /// </summary>
    public class MalzemeCikisRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string? ProjeId { get; set; }

        [JsonPropertyName("malzeme_id")]
        public string? MalzemeId { get; set; }

        [JsonPropertyName("miktar")]
        public double? Miktar { get; set; }

        [JsonPropertyName("birim")]
        public string? Birim { get; set; }

        /// <summary>
        /// Kullanım yeri: Kat-1, Bloğu-2, Zemin-Elektrik, Çatı-İzolasyon
        /// </summary>
        [JsonPropertyName("kullanim_yeri")]
        public string? KullanimYeri { get; set; }

        /// <summary>
        /// Malzemeyi teslim alan kişi
        /// </summary>
        [JsonPropertyName("teslim_alan")]
        public string? TeslimAlan { get; set; }

        [JsonPropertyName("tarih")]
        public string? Tarih { get; set; }

        [JsonPropertyName("aciklama")]
        public string? Aciklama { get; set; }

        /// <summary>
        /// Teslimat belgesi dosyası
        /// </summary>
        [JsonPropertyName("dosya")]
        public string? Dosya { get; set; }

        [JsonPropertyName("expand")]
        public MalzemeExpand? Expand { get; set; }
    }

    /// <summary>
    /// Malzeme sözleşme kaydı (malzeme_sozlesme collection)
    /// Tedarikçiden yapılan sipariş/sözleşme, teslimatlar bunu parçalayacak
    /// </summary>
    public class MalzemeSozlesmeRecord : PbRecordBase
    {
        [JsonPropertyName("proje_id")]
        public string? ProjeId { get; set; }

        [JsonPropertyName("malzeme_id")]
        public string? MalzemeId { get; set; }

        [JsonPropertyName("tedarikci")]
        public string? Tedarikci { get; set; }

        [JsonPropertyName("siparis_miktari")]
        public double? SiparisMiktari { get; set; }

        [JsonPropertyName("birim")]
        public string? Birim { get; set; }

        [JsonPropertyName("birim_fiyat")]
        public double? BirimFiyat { get; set; }

        [JsonPropertyName("toplam_tutar")]
        public double? ToplamTutar { get; set; }

        /// <summary>
        /// Şu ana kadar sahaya inen kümülatif miktar (Sahadaki bar için)
        /// </summary>
        [JsonPropertyName("teslim_edilen_miktar")]
        public double? TeslimEdilenMiktar { get; set; }

        [JsonPropertyName("durum")]
        public string? Durum { get; set; }

        [JsonPropertyName("siparis_tarihi")]
        public string? SiparisTarihi { get; set; }

        [JsonPropertyName("aciklama")]
        public string? Aciklama { get; set; }

        [JsonPropertyName("expand")]
        public MalzemeExpand? Expand { get; set; }

        // Helper properties
        [JsonIgnore]
        public string MalzemeAdi => Expand?.Malzeme?.MalzemeAdi ?? "??";

        /// <summary>
        /// A null quantity formats as empty text rather than 0; 250 delivered of 1000 Ton gives 250
        /// / 1.000 Ton under Turkish settings.
        /// </summary>
        [JsonIgnore]
        public string ProgressText => $"{TeslimEdilenMiktar:N0} / {SiparisMiktari:N0} {Birim}";

        [JsonIgnore]
        public double Progress
        {
            get
            {
                // Guards against both a missing and a zero order quantity, returning 0 instead of
                // dividing by zero.
                if (!SiparisMiktari.HasValue || SiparisMiktari.Value == 0) return 0;
                // A missing delivered amount counts as 0; 250 delivered of 1000 ordered gives
                // 0.25.
                var p = (TeslimEdilenMiktar ?? 0) / SiparisMiktari.Value;
                // Over-delivery such as 1200 of 1000 would give 1.2 and is capped at 1, so a
                // progress bar never goes past full; only the upper bound is capped.
                return p > 1 ? 1 : p; // 1'den büyük olamaz
            }
        }
    }

    /// <summary>
    /// Malzeme teslimat kaydı (malzeme_teslimat collection)
    /// Bir sözleşmeye ait sahaya inen parçalı teslimatlar
    /// </summary>
    public class MalzemeTeslimatRecord : PbRecordBase
    {
        [JsonPropertyName("sozlesme_id")]
        public string? SozlesmeId { get; set; }

        /// <summary>
        /// One partial delivery against SozlesmeId; the contract's TeslimEdilenMiktar is a separate
        /// stored total that this class does not update.
        /// </summary>
        [JsonPropertyName("teslim_miktari")]
        public double? TeslimMiktari { get; set; }

        [JsonPropertyName("teslim_tarihi")]
        public string? TeslimTarihi { get; set; }

        [JsonPropertyName("aciklama")]
        public string? Aciklama { get; set; }

        /// <summary>
        /// Teslimat irsaliyesi vb. dosya taraması
        /// </summary>
        [JsonPropertyName("irsaliye_evrak")]
        public List<string>? IrsaliyeEvrak { get; set; }
    }

    /// <summary>
    /// Malzeme expand
    /// </summary>
    public class MalzemeExpand
    {
        [JsonPropertyName("malzeme_id")]
        public MalzemeRecord? Malzeme { get; set; }
    }
    /// <summary>
    /// Unlike most records here, its fields default to empty strings, zero and an empty list, so a
    /// new measurement built in code serializes without nulls; HakedisId alone stays nullable.
    /// </summary>
    public class MetrajRecord : PbRecordBase
    {
        [JsonPropertyName("hakedis_id")]
        public string? HakedisId { get; set; }

        [JsonPropertyName("proje_id")]
        public string ProjeId { get; set; } = "";

        [JsonPropertyName("taseron_id")]
        public string TaseronId { get; set; } = "";

        // --- Başlık Hiyerarşisi ---
        [JsonPropertyName("ana_baslik")]
        public string AnaBaslik { get; set; } = "";

        [JsonPropertyName("alt_baslik")]
        public string AltBaslik { get; set; } = "";

        // --- Detaylar ---
        [JsonPropertyName("imalat_adi")]
        public string ImalatAdi { get; set; } = "";

        [JsonPropertyName("imalat_yeri")]
        public string ImalatYeri { get; set; } = ""; // İmalatın yapıldığı mekan

        [JsonPropertyName("miktar")]
        public double Miktar { get; set; } = 0;

        [JsonPropertyName("birim")]
        public string Birim { get; set; } = ""; // m2, m3, Adet...

        [JsonPropertyName("aciklama")]
        public string Aciklama { get; set; } = "";

        /// <summary>
        /// Starts as an empty list, so callers can add file names without a null check.
        /// </summary>
        [JsonPropertyName("dosyalar")]
        public List<string> Dosyalar { get; set; } = new List<string>();

        [JsonPropertyName("expand")]
        public MetrajExpand? Expand { get; set; }

        // Helper: Ekranda tarih göstermek için
        [JsonIgnore]
        public string TarihDisplay
        {
            get
            {
                // Uses the inherited Created timestamp rather than a date field of its own, so the
                // shown date is when the record was created, formatted dd.MM.yyyy; a missing or
                // unparsable value shows a dash.
                if (!string.IsNullOrEmpty(this.Created) && DateTime.TryParse(this.Created, out var dt))
                    return dt.ToString("dd.MM.yyyy");
                return "-";
            }
        }
    }

    public class MetrajExpand
    {
        [JsonPropertyName("taseron_id")]
        public TaseronRecord? Taseron { get; set; }
    }
} // NAMESPACE KAPANIŞI
