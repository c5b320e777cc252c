/*
 * Builds current-account codes shaped as project-type-sequence. It loads the project title, strips
 * spaces, hyphens and underscores, and maps the account type to a three-letter code. It then reads
 * the code of the newest account with the same project and type and adds one to its trailing
 * number. Example: title "Yeni Site", type TASERON, last code "YeniSite-TSR-007" gives
 * "YeniSite-TSR-008".
 */
using System;
using System.Threading.Tasks;

namespace Valletor.App.Infrastructure.PocketBase
{
    public sealed class CariKodGenerator
    {
        private readonly PocketBaseClient _pb;
        private readonly ProjectsService _projectsService;

        public CariKodGenerator(PocketBaseClient pb, ProjectsService projectsService)
        {
            _pb = pb;
            _projectsService = projectsService;
        }

        public async Task<string> GenerateCariKoduAsync(string projeId, string cariTipi)
        {
            // A null title falls back to "Proje".
            var proje = await _pb.GetAsync<ProjectRecord>($"/api/collections/projeler/records/{projeId}", authRequired: true);
            var projeAdi = SanitizeProjectName(proje.Title ?? "Proje");

            var tipKodu = GetTipKodu(cariTipi);
            var sonSiraNo = await GetSonSiraNoAsync(projeId, cariTipi);
            // "000" pads to at least three digits, so 7 becomes "007" and 1000 stays "1000".
            var yeniSiraNo = (sonSiraNo + 1).ToString("000");

            return $"{projeAdi}-{tipKodu}-{yeniSiraNo}";
        }

        private string SanitizeProjectName(string projeAdi)
        {
            // Removing hyphens keeps the project part from adding extra segments when the code is
            // split on '-' later.
            return projeAdi
                .Replace(" ", "")
                .Replace("-", "")
                .Replace("_", "")
                .Trim();
        }

        private string GetTipKodu(string cariTipi)
        {
            // DIGER and any unlisted type both map to CRI.
            return cariTipi switch
            {
                "TASERON" => "TSR",
                "TEDARIKCI" => "TDR",
                "MUSTERI" => "MST",
                "PERSONEL" => "PRS",
                "DIGER" => "CRI",
                _ => "CRI"
            };
        }

        /// <summary>
        /// Reads the code of the most recently created account of this project and type; a failed
        /// request reaches the caller rather than restarting numbering at 0.
        /// </summary>
        private async Task<int> GetSonSiraNoAsync(string projeId, string cariTipi)
        {
            // The filter is escaped because it goes straight into the query string. Sorting by
            // -created with perPage=1 and fields=cari_kodu fetches only the newest account's code,
            // so the sequence follows creation order, not the highest number.
            var filter = Uri.EscapeDataString($"(proje_id='{projeId}') && cari_tipi='{cariTipi}'");
            var path = $"/api/collections/cari_hesaplar/records?filter={filter}&sort=-created&perPage=1&fields=cari_kodu";
            var result = await _pb.GetAsync<PbListResult<CariHesapRecord>>(path, authRequired: true);

            // With no earlier account of this type the sequence starts at 0, so the first code
            // ends in 001.
            if (result.Items == null || result.Items.Count == 0)
                return 0;

            var sonCari = result.Items[0];
            return ExtractSiraNo(sonCari.CariKodu);
        }

        private int ExtractSiraNo(string cariKodu)
        {
            try
            {
                var parts = cariKodu.Split('-');
                // The code needs at least three parts and a numeric last part, so "X-TSR-012"
                // gives 12 and "X-12" gives 0. A null code throws inside Split, and the catch
                // turns that into 0.
                if (parts.Length >= 3 && int.TryParse(parts[^1], out int siraNo))
                    return siraNo;
                return 0;
            }
            catch
            {
                return 0;
            }
        }
    }
}
