/*
 * Wraps the PocketBase collections for material definitions (malzeme_tanimlari), incoming entries
 * (malzeme_giris), outgoing entries (malzeme_cikis), purchase contracts (malzeme_alim_sozlesme)
 * and deliveries against those contracts (malzeme_teslimatlari). Each list call reads every page
 * of a filtered query through the shared PocketBaseClient. Lists are filtered by project id,
 * except deliveries, which are filtered by contract id. Create, update and delete calls go
 * straight to the record endpoints and ask for authentication. Entries and deliveries may carry an
 * attachment, which switches the create request from JSON to multipart.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using Windows.Storage;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Infrastructure
{
    public class MalzemeService
    {
        /// <summary>
        /// The one client used by every call; its base address also feeds BuildFileUrl.
        /// </summary>
        private readonly PocketBaseClient _pb;

        public MalzemeService(PocketBaseClient pb)
        {
            _pb = pb;
        }

        /// <summary>
        /// Returns the project's material definitions in alphabetical order by malzeme_adi.
        /// </summary>
        public async Task<List<MalzemeRecord>> ListMalzemelerAsync(string projectId)
        {
            var filter = $"(proje_id='{projectId}')";
            // Generic: Sayfa boyutu limiti olmadan çek
            return await _pb.FetchAllItemsAsync<MalzemeRecord>("malzeme_tanimlari", filter: filter, sort: "malzeme_adi");
        }

        /// <summary>
        /// Sends the dictionary as a JSON body and returns the record parsed from the server's
        /// reply.
        /// </summary>
        public async Task<MalzemeRecord> CreateMalzemeAsync(Dictionary<string, object> data)
        {
             return await _pb.PostJsonAsync<MalzemeRecord>("/api/collections/malzeme_tanimlari/records", data, true);
        }

        /// <summary>
        /// The patched record that the client returns is discarded, so callers who need the stored
        /// values must reload them, unlike UpdateGirisAsync and UpdateCikisAsync, which return it.
        /// </summary>
        public async Task UpdateMalzemeAsync(string id, Dictionary<string, object> data)
        {
            await _pb.PatchJsonAsync<MalzemeRecord>($"/api/collections/malzeme_tanimlari/records/{id}", data, true);
        }

        public async Task DeleteMalzemeAsync(string id)
        {
            await _pb.DeleteAsync($"/api/collections/malzeme_tanimlari/records/{id}", true);
        }

        // --- GİRİŞLER (İRSALİYE) ---
        public async Task<List<MalzemeGirisRecord>> ListGirislerAsync(string projectId)
        {
            // Expanding malzeme_id brings each entry's material definition in the same response;
            // the newest tarih comes first.
            var filter = $"(proje_id='{projectId}')";
            // Generic: Sayfa boyutu limiti olmadan çek
            return await _pb.FetchAllItemsAsync<MalzemeGirisRecord>("malzeme_giris", filter: filter, expand: "malzeme_id", sort: "-tarih");
        }

        public async Task<MalzemeGirisRecord> CreateGirisAsync(Dictionary<string, object> data, StorageFile? file = null)
        {
            // Without a file the record goes as JSON and values keep their types; with a file
            // every value becomes a string (invariant culture, so 12.5 stays "12.5") for the multipart form.
            if(file == null)
            {
                 return await _pb.PostJsonAsync<MalzemeGirisRecord>("/api/collections/malzeme_giris/records", data, true);
            }
            else
            {
                var textFields = new Dictionary<string, string>();
                foreach(var kvp in data)
                {
                    // A null value becomes an empty string rather than being left out, so the
                    // field is still sent in the form.
                    textFields[kvp.Key] = Convert.ToString(kvp.Value, System.Globalization.CultureInfo.InvariantCulture) ?? "";
                }
                // The attachment goes in the dosya field of the new entry.
                return await _pb.PostMultipartAsync<MalzemeGirisRecord>("/api/collections/malzeme_giris/records", textFields, file, "dosya", true);
            }
        }

        public async Task DeleteGirisAsync(string id)
        {
            await _pb.DeleteAsync($"/api/collections/malzeme_giris/records/{id}", true);
        }

        public async Task<MalzemeGirisRecord> UpdateGirisAsync(string id, Dictionary<string, object> data)
        {
            return await _pb.PatchJsonAsync<MalzemeGirisRecord>($"/api/collections/malzeme_giris/records/{id}", data, true);
        }

        // --- ÇIKIŞLAR (METRAJ/İHTİYAÇ) ---
        public async Task<List<MalzemeCikisRecord>> ListCikislarAsync(string projectId)
        {
            // Outgoing entries mirror incoming ones: the same project filter, the same material
            // expansion and newest-first order by tarih.
            var filter = $"(proje_id='{projectId}')";
            // Generic: Sayfa boyutu limiti olmadan çek
            return await _pb.FetchAllItemsAsync<MalzemeCikisRecord>("malzeme_cikis", filter: filter, expand: "malzeme_id", sort: "-tarih");
        }

        public async Task<MalzemeCikisRecord> CreateCikisAsync(Dictionary<string, object> data)
        {
            return await _pb.PostJsonAsync<MalzemeCikisRecord>("/api/collections/malzeme_cikis/records", data, true);
        }

        public async Task DeleteCikisAsync(string id)
        {
            await _pb.DeleteAsync($"/api/collections/malzeme_cikis/records/{id}", true);
        }

        public async Task<MalzemeCikisRecord> UpdateCikisAsync(string id, Dictionary<string, object> data)
        {
             return await _pb.PatchJsonAsync<MalzemeCikisRecord>($"/api/collections/malzeme_cikis/records/{id}", data, true);
        }

        public async Task<List<MalzemeSozlesmeRecord>> ListSozlesmelerAsync(string projectId)
        {
            // Contracts are ordered by creation time, newest first, not by a date field of their
            // own.
            var filter = $"(proje_id='{projectId}')";
            // Generic: Sayfa boyutu limiti olmadan çek
            return await _pb.FetchAllItemsAsync<MalzemeSozlesmeRecord>("malzeme_alim_sozlesme", filter: filter, expand: "malzeme_id", sort: "-created");
        }
        
        public async Task<MalzemeSozlesmeRecord> CreateSozlesmeAsync(Dictionary<string, object> data)
        {
             return await _pb.PostJsonAsync<MalzemeSozlesmeRecord>("/api/collections/malzeme_alim_sozlesme/records", data, true);
        }

        /// <summary>
        /// Sends the same patch request as UpdateSozlesmeAsync; the two differ only in name, and
        /// either may carry any fields.
        /// </summary>
        public async Task UpdateSozlesmeDurumAsync(string id, Dictionary<string, object> data)
        {
             await _pb.PatchJsonAsync<MalzemeSozlesmeRecord>($"/api/collections/malzeme_alim_sozlesme/records/{id}", data, true);
        }

        /// <summary>
        /// Convenience overload that patches only the durum field through the dictionary overload.
        /// </summary>
        public async Task UpdateSozlesmeDurumAsync(string id, string durum)
        {
             // Wrapping the status in a one-key dictionary means only durum is patched, and the
             // other contract fields keep their stored values.
             var data = new Dictionary<string, object> { { "durum", durum } };
             await UpdateSozlesmeDurumAsync(id, data);
        }

        public async Task UpdateSozlesmeAsync(string id, Dictionary<string, object> data)
        {
             await _pb.PatchJsonAsync<MalzemeSozlesmeRecord>($"/api/collections/malzeme_alim_sozlesme/records/{id}", data, true);
        }
        
        public async Task DeleteSozlesmeAsync(string id)
        {
            await _pb.DeleteAsync($"/api/collections/malzeme_alim_sozlesme/records/{id}", true);
        }

        // --- TESLİMATLAR (İRSALİYE DETAY) ---
        public async Task<List<MalzemeTeslimatRecord>> ListTeslimatlarAsync(string sozlesmeId)
        {
            // Deliveries are scoped to one contract rather than to a project, with the newest
            // teslim_tarihi first.
            var filter = $"(sozlesme_id='{sozlesmeId}')";
            // Generic: Sayfa boyutu limiti olmadan çek
            return await _pb.FetchAllItemsAsync<MalzemeTeslimatRecord>("malzeme_teslimatlari", filter: filter, sort: "-teslim_tarihi");
        }

        public async Task<MalzemeTeslimatRecord> CreateTeslimatAsync(Dictionary<string, object> data, StorageFile? file = null)
        {
            // Same split as CreateGirisAsync: JSON keeps value types when there is no document,
            // and multipart needs strings when there is one.
            if (file == null)
            {
                return await _pb.PostJsonAsync<MalzemeTeslimatRecord>("/api/collections/malzeme_teslimatlari/records", data, true);
            }
            else
            {
                var textFields = new Dictionary<string, string>();
                foreach (var kvp in data)
                {
                    // With invariant culture, a decimal such as 12.5 stays 12.5 and does not
                    // become 12,5 under a Turkish locale.
                    textFields[kvp.Key] = Convert.ToString(kvp.Value, System.Globalization.CultureInfo.InvariantCulture) ?? "";
                }
                // The delivery document is stored in the irsaliye_evrak field, not dosya as in the
                // other uploads.
                return await _pb.PostMultipartAsync<MalzemeTeslimatRecord>("/api/collections/malzeme_teslimatlari/records", textFields, file, "irsaliye_evrak", true);
            }
        }

        public async Task DeleteTeslimatAsync(string id)
        {
            await _pb.DeleteAsync($"/api/collections/malzeme_teslimatlari/records/{id}", true);
        }
        
        /// <summary>
        /// The collection argument goes into the path as given, so callers must pass the collection
        /// name or id that the server expects.
        /// </summary>
        public string BuildFileUrl(string collection, string recordId, string filename)
        {
            // An empty file name yields an empty string rather than a link ending in a slash.
            if (string.IsNullOrEmpty(filename)) return "";
            // PocketBase API to get files
            return $"{_pb.BaseUrl}/api/files/{collection}/{recordId}/{filename}";
        }
    }
}
