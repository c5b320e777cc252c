/*
 * Holds the selected project's id and name; a project counts as selected only when the id is not
 * blank.
 */
namespace Valletor.Infrastructure.State
{
    public sealed class ProjectContext
    {
        public string? CurrentProjectId { get; set; }
        public string? CurrentProjectName { get; set; }

        public bool HasProjectSelected => !string.IsNullOrWhiteSpace(CurrentProjectId);
    }
}
