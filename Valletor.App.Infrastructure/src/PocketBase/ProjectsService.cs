/*
 * Wraps record operations on the projeler collection through the shared PocketBaseClient: a
 * one-page list, create, update, delete, and an image URL helper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valletor.App.Infrastructure.PocketBase
{
    public sealed class ProjectsService
    {
        private readonly PocketBaseClient _pb;

        public ProjectsService(PocketBaseClient pb)
        {
            _pb = pb;
        }

        /// <summary>
        /// Reads only the first page, most recently updated first, so with the default of 200 any
        /// project beyond the 200th is not returned unless perPage is raised.
        /// </summary>
        public async Task<List<ProjectRecord>> ListAsync(int perPage = 200)
        {
            var url = $"/api/collections/{PbNames.ProjectsCollection}/records?page=1&perPage={perPage}&sort=-updated";
            var result = await _pb.GetAsync<PbListResult<ProjectRecord>>(url, authRequired: true);
            return result.Items;
        }

        public async Task<ProjectRecord> CreateAsync(object data)
        {
            var url = $"/api/collections/{PbNames.ProjectsCollection}/records";
            return await _pb.PostJsonAsync<ProjectRecord>(url, data, authRequired: true);
        }

        public async Task<ProjectRecord> UpdateAsync(string id, object data)
        {
            var url = $"/api/collections/{PbNames.ProjectsCollection}/records/{id}";
            return await _pb.PatchJsonAsync<ProjectRecord>(url, data, authRequired: true);
        }

        public async Task DeleteAsync(string id)
        {
            var url = $"/api/collections/{PbNames.ProjectsCollection}/records/{id}";
            await _pb.DeleteAsync(url, authRequired: true);
        }

        public string BuildProjectImageUrl(ProjectRecord p)
        {
            // Returns an empty string when the project has no image or collection id; otherwise it
            // builds the PocketBase file URL on BaseUrl.
            if (string.IsNullOrWhiteSpace(p.Resim) || string.IsNullOrWhiteSpace(p.CollectionId))
                return "";

            // /api/files/{collectionId}/{recordId}/{filename}
            return $"{_pb.BaseUrl}/api/files/{p.CollectionId}/{p.Id}/{p.Resim}";
        }
    }
}
