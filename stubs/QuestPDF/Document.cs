// Stand-in for QuestPDF, which is not served here: Document.Create and GeneratePdf with only what
// the pages' PDF exports call. It is no layout engine: GeneratePdf writes the document's text in
// document order through PDFsharp, one line per text, row or table row (long lines wrap), page by
// page, with the page header at the top and the footer, with its page numbers, at the bottom.
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using QuestPDF.Infrastructure;

namespace QuestPDF.Fluent;

public sealed class Document : IDocumentContainer
{
    internal readonly List<PageDescriptor> Pages = [];

    public static Document Create(Action<IDocumentContainer> handler)
    {
        var document = new Document();
        handler(document);
        return document;
    }

    public void GeneratePdf(string filePath)
    {
        if (Settings.License == null)
            throw new InvalidOperationException("QuestPDF lisans türü ayarlanmadı (QuestPDF.Settings.License).");
        GlobalFontSettings.FontResolver ??= new FileFontResolver();

        using var pdf = new PdfDocument();
        var laid = new List<(PdfPage Page, PageDescriptor Descriptor, XFont Font)>();
        foreach (var d in Pages)
        {
            var font = new XFont(d.Style.Family, d.Style.Size);
            double lineHeight = d.Style.Size * 1.4, width = d.PageSize.Width - 2 * d.MarginPoints, y = 0, bottom = 0;
            XGraphics? gfx = null;

            void NewPage()
            {
                gfx?.Dispose();
                var page = pdf.AddPage();
                page.Width = XUnit.FromPoint(d.PageSize.Width);
                page.Height = XUnit.FromPoint(d.PageSize.Height);
                laid.Add((page, d, font));
                gfx = XGraphics.FromPdfPage(page);
                y = d.MarginPoints + (Wrap(gfx, d.HeaderContainer.Lines(0, 0), font, width).Count() + 1) * lineHeight;
                bottom = d.PageSize.Height - d.MarginPoints - (Wrap(gfx, d.FooterContainer.Lines(0, 0), font, width).Count() + 1) * lineHeight;
            }

            void Put(string text, string? repeat)
            {
                foreach (var part in Wrap(gfx!, [new Line(text)], font, width))
                {
                    if (y + lineHeight > bottom)
                    {
                        NewPage();
                        if (repeat != null) Put(repeat, null);
                    }
                    gfx!.DrawString(part, font, XBrushes.Black, new XRect(d.MarginPoints, y, width, lineHeight), XStringFormats.TopLeft);
                    y += lineHeight;
                }
            }

            NewPage();
            foreach (var line in d.ContentContainer.Lines(0, 0)) Put(line.Text, line.Repeat);
            gfx?.Dispose();
        }

        // Headers and footers go on once the page count is known: the header before the page's
        // content, the footer after it, so the text keeps document order.
        for (var i = 0; i < laid.Count; i++)
        {
            var (page, d, font) = laid[i];
            double lineHeight = d.Style.Size * 1.4, width = d.PageSize.Width - 2 * d.MarginPoints;
            using (var gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Prepend))
            {
                var y = (double)d.MarginPoints;
                foreach (var part in Wrap(gfx, d.HeaderContainer.Lines(i + 1, laid.Count), font, width))
                {
                    gfx.DrawString(part, font, XBrushes.Black, new XRect(d.MarginPoints, y, width, lineHeight), XStringFormats.TopLeft);
                    y += lineHeight;
                }
            }
            using (var gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            {
                var footer = Wrap(gfx, d.FooterContainer.Lines(i + 1, laid.Count), font, width).ToList();
                var y = d.PageSize.Height - d.MarginPoints - footer.Count * lineHeight;
                foreach (var part in footer)
                {
                    gfx.DrawString(part, font, XBrushes.Black, new XRect(d.MarginPoints, y, width, lineHeight), XStringFormats.TopCenter);
                    y += lineHeight;
                }
            }
        }
        pdf.Save(filePath);
    }

    private static IEnumerable<string> Wrap(XGraphics gfx, List<Line> lines, XFont font, double width)
    {
        foreach (var line in lines)
        {
            var current = "";
            foreach (var word in line.Text.Split(' '))
            {
                var next = current.Length == 0 ? word : current + " " + word;
                if (current.Length > 0 && gfx.MeasureString(next, font).Width > width)
                {
                    yield return current;
                    current = word;
                }
                else current = next;
            }
            yield return current;
        }
    }

    // PDFsharp needs font files on Linux: every face is drawn with the first of these that exists
    // (DejaVu Sans comes with the Debian image; Arial with Windows), which covers Turkish letters.
    private sealed class FileFontResolver : IFontResolver
    {
        private static readonly string[] Files =
        [
            "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
            @"C:\Windows\Fonts\arial.ttf",
        ];

        public FontResolverInfo? ResolveTypeface(string familyName, bool bold, bool italic) => new("Body");

        public byte[]? GetFont(string faceName) =>
            File.ReadAllBytes(Files.FirstOrDefault(File.Exists) ?? throw new FileNotFoundException("PDF için yazı tipi bulunamadı.", Files[0]));
    }
}
