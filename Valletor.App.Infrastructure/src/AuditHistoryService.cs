/*
 * Reads and writes an edit history kept in PocketBase. GetEditHistoryAsync builds a filter from a
 * source path and group id, fetches the matching records newest first, and wraps each one in an
 * EditHistoryEntry. LogChangesAsync turns the old and new objects into JSON text, takes the author
 * from the current session, and posts one record. EditHistoryRecord maps the collection's field
 * names onto properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Valletor.App.Infrastructure.PocketBase;
using Valletor.App.Infrastructure.Storage;

namespace Valletor.App.Infrastructure
{
    /// <summary>
    /// Düzenleme geçmişi (edit_history collection): her değişiklik eski ve yeni hâli, nedeni ve
    /// yapan kişiyle birlikte bir kayıt olarak tutulur.
    /// </summary>
    public class AuditHistoryService
    {
        private readonly PocketBaseClient _pb;
        private readonly AppSession _session;

        public AuditHistoryService(PocketBaseClient pb, AppSession session)
        {
            _pb = pb;
            _session = session;
        }

        /// <summary>
        /// Bir kaynağın (source_path) bir grubuna (group_id) ait düzenlemeler, en yenisi önce.
        /// </summary>
        public async Task<List<EditHistoryEntry>> GetEditHistoryAsync(string sourcePath, string groupId)
        {
            // Both conditions must match. The two values are placed inside single quotes in the
            // filter text.
            var filter = $"(source_path='{sourcePath}' && group_id='{groupId}')";
            // The leading minus in "-created" sorts in descending creation order, which puts the
            // newest edit first.
            var records = await _pb.FetchAllItemsAsync<EditHistoryRecord>("edit_history", filter: filter, sort: "-created");
            return records.Select(r => new EditHistoryEntry { EditRecord = r }).ToList();
        }

        /// <summary>
        /// Eski ve yeni hâl JSON metni olarak saklanır; yeni kayıtta eski hâl, silmede yeni hâl null olur.
        /// </summary>
        public async Task LogChangesAsync(object? origRecord, object? modifiedRecord, string reason, string sourcePath, string groupId, string priority)
        {
            // The author is the session user's name when it is non-empty, then the email, then an
            // empty string. For example, a user with an empty name and email "a@b" is logged as
            // "a@b". A null record is stored as an empty string rather than as serialized JSON.
            var data = new Dictionary<string, object>
            {
                ["source_path"] = sourcePath,
                ["group_id"] = groupId,
                ["edit_reason"] = reason,
                ["performed_by"] = (string.IsNullOrEmpty(_session.User?.Name) ? _session.User?.Email : _session.User.Name) ?? "",
                ["priority"] = priority,
                ["original_data"] = origRecord == null ? "" : JsonSerializer.Serialize(origRecord),
                ["modified_data"] = modifiedRecord == null ? "" : JsonSerializer.Serialize(modifiedRecord)
            };
            await _pb.PostJsonAsync<EditHistoryRecord>("/api/collections/edit_history/records", data, true);
        }
    }
}

namespace Valletor.App.Infrastructure.PocketBase
{
    /// <summary>
    /// Düzenleme geçmişinin bir satırı
    /// </summary>
    public class EditHistoryEntry
    {
        /// <summary>
        /// The wrapper holds the raw record, and it is the only member shown here.
        /// </summary>
        public EditHistoryRecord? EditRecord { get; set; }
    }

    public class EditHistoryRecord : PbRecordBase
    {
        [JsonPropertyName("source_path")]
        public string? SourcePath { get; set; }

        [JsonPropertyName("group_id")]
        public string? GroupId { get; set; }

        [JsonPropertyName("edit_reason")]
        public string? EditReason { get; set; }

        [JsonPropertyName("performed_by")]
        public string? PerformedBy { get; set; }

        [JsonPropertyName("priority")]
        public string? Priority { get; set; }

        [JsonPropertyName("original_data")]
        public string? OriginalData { get; set; }

        [JsonPropertyName("modified_data")]
        public string? ModifiedData { get; set; }
    }
}
