/*
 * Sends PocketBase record requests for the taseronlar and taseron_anlasmalar collections through
 * one shared client, with every write marked authRequired. Lists use the client's all-pages fetch,
 * creates POST to the collection path, and updates PATCH and deletes DELETE by record id.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace Valletor.App.Infrastructure.PocketBase
{
    /// <summary>
    /// CRUD for subcontractors (taseronlar) and their agreements (taseron_anlasmalar).
    /// </summary>
    public sealed class ContractorsService
    {
        /// <summary>
        /// The only state the service holds.
        /// </summary>
        private readonly PocketBaseClient _pb;

        public ContractorsService(PocketBaseClient pb)
        {
            _pb = pb;
        }

        // --- TASERONLAR ---

        public async Task<List<TaseronRecord>> ListTaseronlarAsync(string projeId)
        {
            // The id goes inside quotes; every page is read.
            return await _pb.FetchAllItemsAsync<TaseronRecord>("taseronlar", filter: $"(proje_id='{projeId}')", sort: "-created");
        }

        public async Task<TaseronRecord> CreateTaseronAsync(object data)
        {
            var url = $"/api/collections/taseronlar/records";
            // Returns the server's response deserialized as a TaseronRecord.
            return await _pb.PostJsonAsync<TaseronRecord>(url, data, authRequired: true);
        }

        public async Task<TaseronRecord> UpdateTaseronAsync(string id, object data)
        {
            var url = $"/api/collections/taseronlar/records/{id}";
            // PATCH sends only the fields present in data, so fields left out of it keep their
            // stored values.
            return await _pb.PatchJsonAsync<TaseronRecord>(url, data, authRequired: true);
        }

        public async Task DeleteTaseronAsync(string id)
        {
            var url = $"/api/collections/taseronlar/records/{id}";
            // Nothing is read back from the delete response.
            await _pb.DeleteAsync(url, authRequired: true);
        }

        // --- TASERON ANLAŞMALARI ---

        public async Task<List<TaseronAnlasmaRecord>> ListAnlasmalarAsync(string taseronId)
        {
            // Agreements come newest first by their tarih field, not by creation time; every
            // page is read.
            return await _pb.FetchAllItemsAsync<TaseronAnlasmaRecord>("taseron_anlasmalar", filter: $"(taseron_id='{taseronId}')", sort: "-tarih");
        }

        public async Task CreateAnlasmaAsync(object data)
        {
            var url = $"/api/collections/taseron_anlasmalar/records";
            // Unlike CreateTaseronAsync, the deserialized agreement is thrown away, so callers get
            // no record back.
            await _pb.PostJsonAsync<TaseronAnlasmaRecord>(url, data, authRequired: true);
        }

        public async Task DeleteAnlasmaAsync(string id)
        {
            var url = $"/api/collections/taseron_anlasmalar/records/{id}";
            // Only the agreement record is targeted; no request is sent for its subcontractor.
            await _pb.DeleteAsync(url, authRequired: true);
        }
    }
}
