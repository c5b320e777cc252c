/*
 * Holds stateless money and date calculations for current accounts: VAT and withholding amounts
 * from percentage rates, net totals, balances from account movements and due-date checks. Rates
 * are whole percentages, so 20 means 20%. Date checks compare calendar days in local time.
 */
using System;
using System.Linq;

namespace Valletor.App.Infrastructure.PocketBase
{
    public sealed class CariHesaplamaServisi
    {
        /// <summary>
        /// Example: tutar 1000, kdvOran 20, stopajOran 5, digerKesintiler 10 gives kdv 200 and
        /// stopaj 50, so 1000 + 200 − 50 − 10 = 1140.
        /// </summary>
        public decimal HesaplaNetTutar(decimal tutar, decimal kdvOran, decimal stopajOran, decimal digerKesintiler = 0)
        {
            var kdv = tutar * (kdvOran / 100);
            var stopaj = tutar * (stopajOran / 100);
            return tutar + kdv - stopaj - digerKesintiler;
        }

        public decimal HesaplaKdvTutar(decimal tutar, decimal kdvOran)
        {
            return tutar * (kdvOran / 100);
        }

        public decimal HesaplaStopajTutar(decimal tutar, decimal stopajOran)
        {
            return tutar * (stopajOran / 100);
        }

        public CariBakiyeDto HesaplaCariBakiyesi(System.Collections.Generic.List<CariHareketRecord> hareketler)
        {
            // Only exact, case-sensitive "BORC" and "ALACAK" types count; other types are ignored.
            // An empty list gives zeros and DENKLESIK.
            var borçlar = hareketler.Where(h => h.HareketTipi == "BORC").Sum(h => h.NetTutar);
            var alacaklar = hareketler.Where(h => h.HareketTipi == "ALACAK").Sum(h => h.NetTutar);
            // Example: alacaklar 500 and borçlar 800 give −300, so Durum is BORCLU and Bakiye is
            // 300.
            var bakiye = alacaklar - borçlar;

            string durum;
            if (bakiye > 0) durum = "ALACAKLI";
            else if (bakiye < 0) durum = "BORCLU";
            else durum = "DENKLESIK";

            // Bakiye drops the sign, so the direction lives only in Durum. RenkKodu maps BORCLU to
            // #69F0AE, ALACAKLI to #FF5252 and DENKLESIK to #BDBDBD.
            return new CariBakiyeDto
            {
                ToplamBorc = borçlar,
                ToplamAlacak = alacaklar,
                Bakiye = Math.Abs(bakiye),
                Durum = durum,
                RenkKodu = durum == "BORCLU" ? "#69F0AE" : (durum == "ALACAKLI" ? "#FF5252" : "#BDBDBD")
            };
        }

        public int HesaplaVadeFarki(DateTime vadeTarihi)
        {
            // Positive means days left and negative means days overdue; time of day is ignored. A
            // due date of tomorrow gives 1.
            return (vadeTarihi.Date - DateTime.Now.Date).Days;
        }

        public bool VadesiGecmisMi(DateTime vadeTarihi)
        {
            // A date due today is not yet overdue.
            return vadeTarihi.Date < DateTime.Now.Date;
        }
    }

    public class CariBakiyeDto
    {
        public decimal ToplamBorc { get; set; }
        public decimal ToplamAlacak { get; set; }
        public decimal Bakiye { get; set; }
        public string Durum { get; set; } = string.Empty;
        public string RenkKodu { get; set; } = string.Empty;
    }
}
