/*
 * Reads and writes machine work records (makina_calisma) in PocketBase and lists subcontractor
 * agreements. A project's work records are those linked to it directly or through an agreement
 * whose subcontractor belongs to it. They come back with those relations expanded and the latest
 * work date first. Creation is a multipart post with an optional receipt file.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Windows.Storage;
using Valletor.App.Infrastructure.PocketBase;

namespace Valletor.App.Infrastructure
{
    public class IsMakinaService
    {
        private readonly PocketBaseClient _pb;

        public IsMakinaService(PocketBaseClient pb)
        {
            _pb = pb;
        }

        public async Task<List<MakinaCalismaRecord>> ListByProjectAsync(string projectId)
        {
            // The second condition follows relations (work record to agreement to subcontractor to
            // project), so records with no direct proje_id still match.
            var filter = $"(proje_id='{projectId}' || makina_anlasma_id.taseron_id.proje_id='{projectId}')";
            return await _pb.FetchAllItemsAsync<MakinaCalismaRecord>("makina_calisma", filter: filter, expand: "taseron_id,makina_anlasma_id,makina_anlasma_id.taseron_id", sort: "-calisma_tarihi");
        }

        /// <summary>
        /// With file null only the text fields are posted; otherwise the file goes under
        /// fis_dosyasi.
        /// </summary>
        public async Task<MakinaCalismaRecord> CreateAsync(Dictionary<string, string> data, StorageFile? file = null)
        {
            return await _pb.PostMultipartAsync<MakinaCalismaRecord>(
                "/api/collections/makina_calisma/records",
                data,
                file,
                "fis_dosyasi", // Field name for file
                true
            );
        }

        public async Task DeleteAsync(string recordId)
        {
            await _pb.DeleteAsync($"/api/collections/makina_calisma/records/{recordId}", true);
        }

        public string BuildFileUrl(MakinaCalismaRecord record)
        {
            // PocketBase file URL structure: /api/files/{collectionId}/{recordId}/{filename}
            if (string.IsNullOrEmpty(record.FirstFile)) return "";
            
            return $"{_pb.BaseUrl}/api/files/{record.CollectionId}/{record.Id}/{record.FirstFile}";
        }
        public async Task<List<TaseronAnlasmaRecord>> ListAgreementsByTaseronAsync(string taseronId)
        {
            var filter = $"(taseron_id='{taseronId}')";
            // No sort field is given here, unlike the other listings.
            return await _pb.FetchAllItemsAsync<TaseronAnlasmaRecord>("taseron_anlasmalar", filter: filter, sort: "");
        }
    }
}
