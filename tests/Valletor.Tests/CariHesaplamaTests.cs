/*
 * Checks CariHesaplamaServisi's arithmetic without the backend: net amounts with VAT, withholding
 * and deductions, and an account's balance and state from its movements.
 */
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.Tests;

public class CariHesaplamaTests
{
    private readonly CariHesaplamaServisi _hesaplama = new();

    [Fact]
    public void NetTutar_AddsVat_AndSubtractsWithholdingAndDeductions()
    {
        // From 1000, VAT at 20 adds 200 and withholding at 5 takes 50; the last argument is taken
        // off as an amount: 1000 + 200 − 50 − 10 = 1140.
        Assert.Equal(1140m, _hesaplama.HesaplaNetTutar(1000m, 20m, 5m, 10m));
        Assert.Equal(200m, _hesaplama.HesaplaKdvTutar(1000m, 20m));
        Assert.Equal(50m, _hesaplama.HesaplaStopajTutar(1000m, 5m));
    }

    [Theory]
    [InlineData(300, 500, 200, "ALACAKLI")]
    [InlineData(500, 300, 200, "BORCLU")]
    [InlineData(400, 400, 0, "DENKLESIK")]
    public void Bakiye_IsCreditsLessDebits_WithItsState(decimal borc, decimal alacak, decimal bakiye, string durum)
    {
        var hareketler = new List<CariHareketRecord>
        {
            new() { HareketTipi = "BORC", NetTutar = borc },
            new() { HareketTipi = "ALACAK", NetTutar = alacak },
            new() { HareketTipi = "DIGER", NetTutar = 999m },
        };

        var sonuc = _hesaplama.HesaplaCariBakiyesi(hareketler);

        Assert.Equal(borc, sonuc.ToplamBorc);
        Assert.Equal(alacak, sonuc.ToplamAlacak);
        // Bakiye is the size of the difference and Durum names its side: 500 debit against 300
        // credit gives 200 BORCLU, not −200, and equal sides give 0 DENKLESIK.
        Assert.Equal(bakiye, sonuc.Bakiye);
        Assert.Equal(durum, sonuc.Durum);
    }
}
