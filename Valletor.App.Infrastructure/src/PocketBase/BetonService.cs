/*
 * Reads, creates and deletes records in the beton_takip collection through a shared
 * PocketBaseClient, and builds download links for their attached files. Listing reads every page
 * for one project, with the newest tarih first. Creating always sends a multipart request that
 * includes the file.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Storage;

namespace Valletor.App.Infrastructure.PocketBase
{
    public sealed class BetonService
    {
        private readonly PocketBaseClient _pb;

        public BetonService(PocketBaseClient pb)
        {
            _pb = pb;
        }

        public async Task<List<BetonTakipRecord>> ListBetonKayitlariAsync(string projeId)
        {
            // Every page is read; subcontractor details are expanded inline.
            return await _pb.FetchAllItemsAsync<BetonTakipRecord>("beton_takip", filter: $"(proje_id='{projeId}')", expand: "taseron_id", sort: "-tarih");
        }

        /// <summary>
        /// A file is required here, always sent in the dosya field.
        /// </summary>
        public async Task<BetonTakipRecord> CreateBetonKaydiAsync(Dictionary<string, string> textFields, StorageFile file)
        {
            return await _pb.PostMultipartAsync<BetonTakipRecord>(
                "/api/collections/beton_takip/records", 
                textFields, 
                file, 
                "dosya", 
                authRequired: true);
        }

        public async Task DeleteBetonKaydiAsync(string id)
        {
            await _pb.DeleteAsync($"/api/collections/beton_takip/records/{id}", authRequired: true);
        }

        /// <summary>
        /// Returns an empty string when the record has no file name, so callers can test for a
        /// missing attachment; otherwise the link uses the record's own collection id and record
        /// id.
        /// </summary>
        public string BuildFileUrl(BetonTakipRecord record)
        {
            if (string.IsNullOrEmpty(record.Dosya)) return "";
            return $"{_pb.BaseUrl}/api/files/{record.CollectionId}/{record.Id}/{record.Dosya}";
        }
    }
}
