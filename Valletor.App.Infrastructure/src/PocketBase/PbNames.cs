/*
 * Collection names or ids that the services put into PocketBase record URLs.
 */
using System.Text.Json.Serialization;

namespace Valletor.App.Infrastructure.PocketBase
{
    public static class PbNames
    {
        public const string AuthCollection = "_pb_users_auth_";
        public const string ProjectsCollection = "projeler";
        public const string MetrajCollection = "metrajlar";
    }
}
