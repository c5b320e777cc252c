using System.Text.Json.Serialization;

namespace Valletor.App.Infrastructure.PocketBase
{
    /// <summary>
    /// API'den gelen expand verileri için yardımcı yapı.
    /// </summary>
    public class CariHesapExpand
    {
        public ProjectRecord? proje_id { get; set; }
    }
}
