// Stand-in for QuestPDF (not served here): settings, licence type and the container and style types
// the pages' PDF exports use. Style calls are accepted and change nothing.
namespace QuestPDF
{
    public static class Settings
    {
        public static Infrastructure.LicenseType? License { get; set; }
    }
}

namespace QuestPDF.Infrastructure
{
    public enum LicenseType { Community }

    public enum Unit { Centimetre }

    public interface IContainer { }

    public interface ITableCellContainer : IContainer { }

    public interface IDocumentContainer { }

    public sealed class TextStyle
    {
        internal float Size = 10;
        internal string Family = "Arial";

        public TextStyle FontSize(float value) { Size = value; return this; }
        public TextStyle FontFamily(string value) { Family = value; return this; }
        public TextStyle SemiBold() => this;
        public TextStyle FontColor(string color) => this;
    }
}

namespace QuestPDF.Helpers
{
    public sealed class PageSize(float width, float height)
    {
        internal float Width => width;
        internal float Height => height;

        public PageSize Landscape() => new(Math.Max(width, height), Math.Min(width, height));
    }

    public static class PageSizes
    {
        public static PageSize A4 => new(595.4f, 842f);
    }

    public static class Colors
    {
        public const string White = "#FFFFFF";
    }
}
