/*
 * Plain settable holder for sign-in data; IsAuthenticated is stored on its own, not derived from
 * Token.
 */
namespace Valletor.Infrastructure.State
{
    public sealed class SessionState
    {
        public bool IsAuthenticated { get; set; }
        public string? Token { get; set; }
        public string? UserId { get; set; }
        public string? UserEmail { get; set; }
        public string? Role { get; set; }
    }
}
