/*
 * Groups six collection names as compile-time constants, so each can be referenced by member name
 * instead of a repeated string literal.
 */
namespace Valletor.App.Infrastructure.PocketBase;

public static class CariNames
{
    public const string CariHesaplar = "cari_hesaplar";
    public const string CariHareketler = "cari_hareketler";
    public const string OdemeTahsilat = "odeme_tahsilat";
    public const string CekSenet = "cek_senet";
    public const string FaturaEvraklari = "fatura_evraklari";
    public const string MakinaCalisma = "makina_calisma";
}
