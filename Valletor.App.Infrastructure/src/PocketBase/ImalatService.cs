/*
 * Reads and writes a four-level hierarchy in PocketBase: yapi_mahal, yapi_mesken, yapi_oda and
 * yapi_imalat, each child pointing to its parent through an id field. Single-parent list methods
 * go through FetchAllPagesAsync, which reads 500 records per page until a short or empty page. The
 * methods that take id lists go through FetchByParentIdsAsync, which ORs up to 30 parent ids into
 * one filter, so a whole level can be loaded in a few requests. Create, update and delete calls
 * map directly onto the shared PocketBaseClient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valletor.App.Infrastructure.PocketBase
{
    public sealed class ImalatService
    {
        private readonly PocketBaseClient _pb;

        public ImalatService(PocketBaseClient pb)
        {
            _pb = pb;
        }

        /// <summary>
        /// Sorted oldest first, unlike the helper's default of newest first.
        /// </summary>
        public async Task<List<MahalRecord>> ListMahallarAsync(string projeId)
        {
            return await FetchAllPagesAsync<MahalRecord>($"yapi_mahal", $"(proje_id='{projeId}')", sort: "created");
        }

        public async Task<List<MeskenRecord>> ListMeskenlerAsync(string mahalId)
        {
            return await FetchAllPagesAsync<MeskenRecord>($"yapi_mesken", $"(mahal_id='{mahalId}')", sort: "created");
        }

        public async Task<List<OdaRecord>> ListOdalarAsync(string meskenId)
        {
            return await FetchAllPagesAsync<OdaRecord>($"yapi_oda", $"(mesken_id='{meskenId}')", sort: "created");
        }

        public async Task<List<ImalatRecord>> ListImalatlarAsync(string odaId)
        {
            // Expands the subcontractor and last-updater relations so their records arrive inline
            // with each item.
            return await FetchAllPagesAsync<ImalatRecord>($"yapi_imalat", $"(oda_id='{odaId}')", "taseron_id,son_guncelleyen_id", "created");
        }

        /// <summary>
        /// Uses its own paging loop because it adds fields=id,durum to shrink the payload, so
        /// returned records carry only those two fields and come in no requested order.
        /// </summary>
        public async Task<List<ImalatRecord>> GetAllImalatlarByProjeAsync(string projeId)
        {
            var allItems = new List<ImalatRecord>();
            int page = 1;
            const int perPage = 500;
            string fields = "id,durum"; // Optimize: Sadece gerekli alanları çek
            var filter = Uri.EscapeDataString($"(proje_id='{projeId}')");

            while (true)
            {
                var url = $"/api/collections/yapi_imalat/records?page={page}&perPage={perPage}&filter={filter}&fields={fields}";
                var result = await _pb.GetAsync<PbListResult<ImalatRecord>>(url, authRequired: true);

                // Example: 1200 matching records give pages of 500, 500 and 200, and the short
                // third page ends the loop. With exactly 1000 records, a third request returns an
                // empty page and ends it instead.
                if (result.Items == null || result.Items.Count == 0) break;

                allItems.AddRange(result.Items);
                if (result.Items.Count < perPage) break;
                page++;
            }
            return allItems;
        }

        /// <summary>
        /// Reads a single page, so at most limit records come back. They are items with a non-empty
        /// not field, latest son_guncelleme_tarihi first, with the oda/mesken/mahal chain expanded.
        /// A missing Items list becomes an empty list.
        /// </summary>
        public async Task<List<ImalatRecord>> GetRecentNotesAsync(string projeId, int limit = 20)
        {
            var filter = Uri.EscapeDataString($"(proje_id='{projeId}' && not!='')");
            var sort = "-son_guncelleme_tarihi";
            var expand = "oda_id.mesken_id.mahal_id,taseron_id,son_guncelleyen_id";

            var url = $"/api/collections/yapi_imalat/records?page=1&perPage={limit}&filter={filter}&sort={sort}&expand={expand}";
            var result = await _pb.GetAsync<PbListResult<ImalatRecord>>(url, authRequired: true);
            return result.Items ?? new List<ImalatRecord>();
        }

        public string BuildImalatImageUrl(ImalatRecord rec)
        {
            // An empty string, not null, signals "no image" so callers can bind the result
            // directly.
            if (string.IsNullOrWhiteSpace(rec.Resim) || string.IsNullOrWhiteSpace(rec.CollectionId))
                return "";
            return $"{_pb.BaseUrl}/api/files/{rec.CollectionId}/{rec.Id}/{rec.Resim}";
        }

        public async Task<List<MahalRecord>> GetMahallarByProjeAsync(string projeId)
        {
            // Same query as ListMahallarAsync but newest first.
            return await FetchAllPagesAsync<MahalRecord>($"yapi_mahal", $"(proje_id='{projeId}')", sort: "-created");
        }

        public async Task<List<MeskenRecord>> GetMeskenlerByMahalListAsync(List<string> mahalIds)
        {
            return await FetchByParentIdsAsync<MeskenRecord>($"yapi_mesken", "mahal_id", mahalIds);
        }

        public async Task<List<OdaRecord>> GetOdalarByMeskenListAsync(List<string> meskenIds)
        {
            return await FetchByParentIdsAsync<OdaRecord>($"yapi_oda", "mesken_id", meskenIds);
        }

        public async Task<List<ImalatRecord>> GetImalatlarByOdaListAsync(List<string> odaIds)
        {
            return await FetchByParentIdsAsync<ImalatRecord>($"yapi_imalat", "oda_id", odaIds, "taseron_id,son_guncelleyen_id");
        }

        // --- YARDIMCI TOPLU ÇEKME METODLARI ---

        private async Task<List<T>> FetchAllPagesAsync<T>(string collection, string filter, string expand = "", string sort = "-created")
        {
            // Collects every page into one list; the filter is URL-escaped once, and an empty
            // expand yields an empty expand= parameter.
            var allItems = new List<T>();
            int page = 1;
            const int perPage = 500;
            var encodedFilter = Uri.EscapeDataString(filter);

            while (true)
            {
                var url = $"/api/collections/{collection}/records?page={page}&perPage={perPage}&filter={encodedFilter}&expand={expand}&sort={sort}";
                var result = await _pb.GetAsync<PbListResult<T>>(url, authRequired: true);

                if (result.Items == null || result.Items.Count == 0) break;

                allItems.AddRange(result.Items);
                if (result.Items.Count < perPage) break;
                page++;
            }
            return allItems;
        }

        private async Task<List<T>> FetchByParentIdsAsync<T>(string collection, string fieldName, List<string> parentIds, string expand = "")
        {
            var result = new List<T>();
            // A null or empty id list returns an empty list without any request.
            if (parentIds == null || !parentIds.Any()) return result;

            // Example: 70 ids run as batches starting at 0, 30 and 60, sized 30, 30 and 10. Each
            // batch becomes a filter such as (mahal_id='a'||mahal_id='b'), paged fully. Results
            // follow batch order, sorted newest first only within each batch.
            int batchSize = 30;
            for (int i = 0; i < parentIds.Count; i += batchSize)
            {
                var batch = parentIds.Skip(i).Take(batchSize).ToList();
                var orConditions = batch.Select(id => $"{fieldName}='{id}'");
                var filterString = $"({string.Join("||", orConditions)})";

                var items = await FetchAllPagesAsync<T>(collection, filterString, expand);
                result.AddRange(items);
            }

            return result;
        }

        /// <summary>
        /// Besides the new status, records who changed it and when; that timestamp is the sort key
        /// used by GetRecentNotesAsync.
        /// </summary>
        public async Task UpdateImalatDurumAsync(string id, string yeniDurum, string userId)
        {
            var data = new
            {
                durum = yeniDurum,
                son_guncelleyen_id = userId,
                son_guncelleme_tarihi = DateTime.UtcNow
            };
            await _pb.PatchJsonAsync<ImalatRecord>($"/api/collections/yapi_imalat/records/{id}", data, authRequired: true);
        }

        /// <summary>
        /// Create and update responses are awaited but discarded, so callers only learn of success
        /// or an exception.
        /// </summary>
        public async Task CreateMahalAsync(object data) => await _pb.PostJsonAsync<MahalRecord>($"/api/collections/yapi_mahal/records", data, authRequired: true);
        public async Task DeleteMahalAsync(string id) => await _pb.DeleteAsync($"/api/collections/yapi_mahal/records/{id}", authRequired: true);
        public async Task UpdateMahalAsync(string id, object data) => await _pb.PatchJsonAsync<MahalRecord>($"/api/collections/yapi_mahal/records/{id}", data, authRequired: true);
        public async Task CreateMeskenAsync(object data) => await _pb.PostJsonAsync<MeskenRecord>($"/api/collections/yapi_mesken/records", data, authRequired: true);
        public async Task DeleteMeskenAsync(string id) => await _pb.DeleteAsync($"/api/collections/yapi_mesken/records/{id}", authRequired: true);
        public async Task UpdateMeskenAsync(string id, object data) => await _pb.PatchJsonAsync<MeskenRecord>($"/api/collections/yapi_mesken/records/{id}", data, authRequired: true);
        public async Task CreateOdaAsync(object data) => await _pb.PostJsonAsync<OdaRecord>($"/api/collections/yapi_oda/records", data, authRequired: true);
        public async Task DeleteOdaAsync(string id) => await _pb.DeleteAsync($"/api/collections/yapi_oda/records/{id}", authRequired: true);
        public async Task UpdateOdaAsync(string id, object data) => await _pb.PatchJsonAsync<OdaRecord>($"/api/collections/yapi_oda/records/{id}", data, authRequired: true);
        public async Task CreateImalatAsync(object data) => await _pb.PostJsonAsync<ImalatRecord>($"/api/collections/yapi_imalat/records", data, authRequired: true);
        public async Task UpdateImalatAsync(string id, object data) => await _pb.PatchJsonAsync<ImalatRecord>($"/api/collections/yapi_imalat/records/{id}", data, authRequired: true);
        public async Task DeleteImalatAsync(string id) => await _pb.DeleteAsync($"/api/collections/yapi_imalat/records/{id}", authRequired: true);
    }
}
