/*
 * Handles metrajlar records for one project through the shared PocketBaseClient: a paged full
 * list, create, update, delete, and file URLs. A nested NoteService does the same for
 * proje_notlari notes, filtered by note type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valletor.App.Infrastructure;

namespace Valletor.App.Infrastructure.PocketBase
{
    public sealed class MetrajService
    {
        private readonly PocketBaseClient _pb;

        public MetrajService(PocketBaseClient pb)
        {
            _pb = pb;
        }

        /// <summary>
        /// Pages 500 at a time with the same short-or-empty-page stop as ImalatService, newest
        /// first, with the subcontractor relation expanded.
        /// </summary>
        public async Task<List<MetrajRecord>> ListByProjeAsync(string projeId)
        {
            var allItems = new List<MetrajRecord>();
            int page = 1;
            const int perPage = 500;

            while (true)
            {
                var url = $"/api/collections/{PbNames.MetrajCollection}/records?page={page}&perPage={perPage}&filter=(proje_id='{projeId}')&sort=-created&expand=taseron_id";
                var result = await _pb.GetAsync<PbListResult<MetrajRecord>>(url, authRequired: true);

                if (result.Items == null || result.Items.Count == 0) break;

                allItems.AddRange(result.Items);

                if (result.Items.Count < perPage) break;
                page++;
            }

            return allItems;
        }

        public async Task<MetrajRecord> CreateAsync(object data)
        {
            var url = $"/api/collections/{PbNames.MetrajCollection}/records";
            return await _pb.PostJsonAsync<MetrajRecord>(url, data, authRequired: true);
        }

        public async Task<MetrajRecord> UpdateAsync(string id, object data)
        {
            var url = $"/api/collections/{PbNames.MetrajCollection}/records/{id}";
            return await _pb.PatchJsonAsync<MetrajRecord>(url, data, authRequired: true);
        }

        public async Task DeleteAsync(string id)
        {
            var url = $"/api/collections/{PbNames.MetrajCollection}/records/{id}";
            await _pb.DeleteAsync(url, authRequired: true);
        }

        /// <summary>
        /// Takes the file name as a parameter rather than reading it from the record, so any file
        /// stored on the record can be addressed; a blank name or collection id gives an empty
        /// string.
        /// </summary>
        public string BuildFileUrl(MetrajRecord rec, string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(rec.CollectionId))
                return "";

            // {baseUrl}/api/files/{collectionId}/{recordId}/{fileName}
            return $"{_pb.BaseUrl}/api/files/{rec.CollectionId}/{rec.Id}/{fileName}";
        }

        /// <summary>
        /// Nested type, reached from outside as MetrajService.NoteService; it shares nothing with
        /// the outer instance and needs its own client.
        /// </summary>
        public sealed class NoteService
        {
            private readonly PocketBaseClient _pb;

            public NoteService(PocketBaseClient pb)
            {
                _pb = pb;
            }

            /// <summary>
            /// For tur "Kisisel" with a user id, the filter becomes (proje_id='p' &amp;&amp;
            /// tur='Kisisel') &amp;&amp; (yazan_id='u'). Any other type, or a null user, returns
            /// every note of that type in the project.
            /// </summary>
            public async Task<List<ProjeNotuRecord>> ListNotesAsync(string projeId, string tur, string? userId = null)
            {
                var filter = $"(proje_id='{projeId}' && tur='{tur}')";
                if (tur == "Kisisel" && userId != null)
                {
                    filter += $" && (yazan_id='{userId}')";
                }

                // Every page is read.
                return await _pb.FetchAllItemsAsync<ProjeNotuRecord>("proje_notlari", filter: filter, expand: "yazan_id", sort: "-created");
            }

            public async Task CreateNoteAsync(string projeId, string userId, string icerik, string tur)
            {
                var data = new
                {
                    proje_id = projeId,
                    yazan_id = userId,
                    icerik = icerik,
                    tur = tur
                };
                // The created record is discarded; callers re-list to see it.
                await _pb.PostJsonAsync<ProjeNotuRecord>($"/api/collections/proje_notlari/records", data, authRequired: true);
            }

            public async Task UpdateNoteAsync(string id, string icerik)
            {
                // Only the text changes; project, author and type stay as created.
                var data = new { icerik = icerik };
                await _pb.PatchJsonAsync<ProjeNotuRecord>($"/api/collections/proje_notlari/records/{id}", data, authRequired: true);
            }

            public async Task DeleteNoteAsync(string id)
            {
                await _pb.DeleteAsync($"/api/collections/proje_notlari/records/{id}", authRequired: true);
            }
        }
    }
}
