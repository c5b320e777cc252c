/*
 * Wraps the PocketBase record and file endpoints for a project's folders (dosya_klasorler) and
 * files (proje_dosyalar). Listings are scoped to one project and one parent, and an empty parent
 * id selects root items whose parent field is null or blank. Every create, update, delete and
 * download call passes true as its last argument to the shared PocketBaseClient. Uploads are
 * multipart, with the file under the "dosya" field. Files are reached by collection id, record id
 * and stored file name, either as a built URL or as a stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Infrastructure
{
    public class DosyaService
    {
        private readonly PocketBaseClient _pb;

        public DosyaService(PocketBaseClient pb)
        {
            _pb = pb;
        }

        // --- KLASÖR İŞLEMLERİ ---
        public async Task<List<DosyaKlasorRecord>> ListFoldersAsync(string projectId, string parentFolderId)
        {
            string filter;
            // A null or empty parent id is the root level, matching folders whose ust_klasor is
            // either null or an empty string.
            if (string.IsNullOrEmpty(parentFolderId))
            {
                filter = $"(proje_id='{projectId}' && (ust_klasor = null || ust_klasor = ''))";
            }
            else
            {
                filter = $"(proje_id='{projectId}' && ust_klasor='{parentFolderId}')";
            }

            // The filter is escaped as a whole after the ids are interpolated, so the ids
            // themselves go into the quoted filter text unchanged; every page is read.
            return await _pb.FetchAllItemsAsync<DosyaKlasorRecord>("dosya_klasorler", filter: filter, sort: "sira,klasor_adi");
        }

        public async Task<DosyaKlasorRecord> CreateFolderAsync(Dictionary<string, object> data)
        {
            return await _pb.PostJsonAsync<DosyaKlasorRecord>("/api/collections/dosya_klasorler/records", data, true);
        }

        public async Task UpdateFolderAsync(string id, Dictionary<string, object> data)
        {
            await _pb.PatchJsonAsync<DosyaKlasorRecord>($"/api/collections/dosya_klasorler/records/{id}", data, true);
        }

        public async Task DeleteFolderAsync(string id)
        {
            await _pb.DeleteAsync($"/api/collections/dosya_klasorler/records/{id}", true);
        }

        // --- DOSYA İŞLEMLERİ ---
        public async Task<List<ProjeDosyaRecord>> ListFilesAsync(string projectId, string folderId)
        {
             string filter;
            // Same root rule as folders: a null or empty folder id matches files with no
            // klasor_id.
            if (string.IsNullOrEmpty(folderId))
            {
                filter = $"(proje_id='{projectId}' && (klasor_id = null || klasor_id = ''))";
            }
            else
            {
                filter = $"(proje_id='{projectId}' && klasor_id='{folderId}')";
            }

            // Newest files come first; every page is read.
            return await _pb.FetchAllItemsAsync<ProjeDosyaRecord>("proje_dosyalar", filter: filter, sort: "-created");
        }

        public async Task<ProjeDosyaRecord> UploadFileAsync(Dictionary<string, object> data, StorageFile file)
        {
           // Multipart text fields must be strings, so each value goes through its own ToString()
           // and null becomes "". Numbers and dates are therefore formatted with the current
           // culture.
           var textFields = data.ToDictionary(k => k.Key, v => v.Value?.ToString() ?? "");
           return await _pb.PostMultipartAsync<ProjeDosyaRecord>("/api/collections/proje_dosyalar/records", textFields, file, "dosya", true);
        }

        public async Task DeleteFileAsync(string id)
        {
            await _pb.DeleteAsync($"/api/collections/proje_dosyalar/records/{id}", true);
        }

        /// <summary>
        /// Only builds a string and makes no request. The parts are inserted as given, so the
        /// caller supplies the collection id (not its name) and the stored file name.
        /// </summary>
        public string BuildFileUrl(string collectionId, string recordId, string fileName)
        {
            return $"{_pb.BaseUrl}/api/files/{collectionId}/{recordId}/{fileName}";
        }

        /// <summary>
        /// Unlike BuildFileUrl, this goes through the client with a relative path and true as its
        /// last argument. The caller owns the returned stream and must dispose it.
        /// </summary>
        public async Task<Stream> DownloadFileStreamAsync(string collectionId, string recordId, string fileName)
        {
            var path = $"/api/files/{collectionId}/{recordId}/{fileName}";
            return await _pb.GetStreamAsync(path, true);
        }
    }
}
