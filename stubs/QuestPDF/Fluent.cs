// Stand-in for QuestPDF (not served here): the fluent calls the pages' PDF exports make. Each
// container keeps the text it is given as lines in document order; a row's items share one line,
// a column's items follow one another, a table gives its header and each row as one line of cells.
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace QuestPDF.Fluent;

internal sealed record Line(string Text, string? Repeat = null);

internal sealed class Container : ITableCellContainer
{
    internal Func<int, int, List<Line>>? Content;
    internal int Span = 1;

    internal List<Line> Lines(int page, int total) => Content?.Invoke(page, total) ?? [];
    internal string Joined(int page, int total) => string.Join(" ", Lines(page, total).Select(l => l.Text.Trim()));
}

public sealed class PageDescriptor
{
    internal PageSize PageSize = PageSizes.A4;
    internal float MarginPoints;
    internal TextStyle Style = new();
    internal readonly Container HeaderContainer = new(), ContentContainer = new(), FooterContainer = new();

    public void Size(PageSize size) => PageSize = size;
    public void Margin(float value, Unit unit) => MarginPoints = value * 72 / 2.54f; // Unit has only Centimetre
    /// <summary>
    /// The colour is dropped here, while QuestPDF paints the page background with it.
    /// </summary>
    public void PageColor(string color) { }
    public void DefaultTextStyle(Func<TextStyle, TextStyle> style) => Style = style(Style);
    public IContainer Header() => HeaderContainer;
    public IContainer Content() => ContentContainer;
    public IContainer Footer() => FooterContainer;
}

public sealed class RowDescriptor
{
    internal readonly List<Container> Items = [];

    public IContainer RelativeItem() => Add();
    /// <summary>
    /// Sizes are ignored; every item only adds a container to the row's line, while QuestPDF uses
    /// them to share out the row's width.
    /// </summary>
    public IContainer ConstantItem(float size) => Add();
    public IContainer AutoItem() => Add();
    private Container Add() { var c = new Container(); Items.Add(c); return c; }
}

public sealed class ColumnDescriptor
{
    internal readonly List<Container> Items = [];

    public IContainer Item() { var c = new Container(); Items.Add(c); return c; }
}

public sealed class TableColumnsDefinitionDescriptor
{
    internal int Count;

    /// <summary>
    /// Only the count is kept, which Rows uses to end a row; QuestPDF also sizes each column by its
    /// weight.
    /// </summary>
    public void RelativeColumn(float size) => Count++;
}

public sealed class TableCellDescriptor
{
    internal readonly List<Container> Cells = [];

    public ITableCellContainer Cell() { var c = new Container(); Cells.Add(c); return c; }
}

public sealed class TableDescriptor
{
    internal readonly TableColumnsDefinitionDescriptor Columns = new();
    internal readonly TableCellDescriptor HeaderCells = new(), BodyCells = new();

    public void ColumnsDefinition(Action<TableColumnsDefinitionDescriptor> handler) => handler(Columns);
    public void Header(Action<TableCellDescriptor> handler) => handler(HeaderCells);
    public ITableCellContainer Cell() => BodyCells.Cell();

    // Cells fill the columns left to right; a row ends when its cells' spans fill every column.
    internal IEnumerable<string> Rows(List<Container> cells, int page, int total)
    {
        var row = new List<string>();
        var filled = 0;
        foreach (var cell in cells)
        {
            row.Add(cell.Joined(page, total));
            filled += cell.Span;
            if (filled < Columns.Count) continue;
            yield return string.Join(" | ", row);
            row.Clear();
            filled = 0;
        }
        if (row.Count > 0) yield return string.Join(" | ", row);
    }
}

public sealed class TextBlockDescriptor
{
    /// <summary>
    /// Each call returns the descriptor unchanged and styles nothing, unlike QuestPDF, which
    /// applies the size, weight, colour or alignment to the text.
    /// </summary>
    public TextBlockDescriptor FontSize(float value) => this;
    public TextBlockDescriptor SemiBold() => this;
    public TextBlockDescriptor Italic() => this;
    public TextBlockDescriptor FontColor(string color) => this;
    public TextBlockDescriptor AlignRight() => this;
}

public sealed class TextDescriptor
{
    internal readonly List<Func<int, int, string>> Spans = [];

    public void Span(string text) => Spans.Add((_, _) => text);
    public void CurrentPageNumber() => Spans.Add((page, _) => page.ToString());
    public void TotalPages() => Spans.Add((_, total) => total.ToString());
}

public static class ContainerExtensions
{
    public static void Page(this IDocumentContainer document, Action<PageDescriptor> handler)
    {
        var page = new PageDescriptor();
        handler(page);
        ((Document)document).Pages.Add(page);
    }

    public static TextBlockDescriptor Text(this IContainer container, string? text)
    {
        ((Container)container).Content = (_, _) => [new Line(text ?? "")];
        return new TextBlockDescriptor();
    }

    public static void Text(this IContainer container, Action<TextDescriptor> handler)
    {
        var text = new TextDescriptor();
        handler(text);
        ((Container)container).Content = (page, total) => [new Line(string.Concat(text.Spans.Select(s => s(page, total))))];
    }

    public static void Row(this IContainer container, Action<RowDescriptor> handler)
    {
        var row = new RowDescriptor();
        handler(row);
        ((Container)container).Content = (page, total) =>
        {
            var items = row.Items.Select(i => i.Lines(page, total)).ToList();
            return items.All(l => l.Count <= 1)
                ? [new Line(string.Join(" ", items.SelectMany(l => l).Select(l => l.Text.Trim())))]
                : items.SelectMany(l => l).ToList();
        };
    }

    public static void Column(this IContainer container, Action<ColumnDescriptor> handler)
    {
        var column = new ColumnDescriptor();
        handler(column);
        ((Container)container).Content = (page, total) => column.Items.SelectMany(i => i.Lines(page, total)).ToList();
    }

    // The header line is kept with each body line, so a page break repeats it as QuestPDF does.
    public static void Table(this IContainer container, Action<TableDescriptor> handler)
    {
        var table = new TableDescriptor();
        handler(table);
        ((Container)container).Content = (page, total) =>
        {
            var header = table.HeaderCells.Cells.Count > 0 ? string.Join(" | ", table.Rows(table.HeaderCells.Cells, page, total)) : null;
            var body = table.Rows(table.BodyCells.Cells, page, total).Select(r => new Line(r, header));
            return header == null ? body.ToList() : [new Line(header), .. body];
        };
    }

    public static ITableCellContainer ColumnSpan(this ITableCellContainer cell, int value)
    {
        ((Container)cell).Span = value;
        return cell;
    }

    public static IContainer Element(this IContainer container, Func<IContainer, IContainer> style) => style(container);
    /// <summary>
    /// This and the calls below return the same container and drop the style, border, padding or
    /// alignment that QuestPDF applies to the content.
    /// </summary>
    public static IContainer DefaultTextStyle(this IContainer container, Func<TextStyle, TextStyle> style) => container;
    public static IContainer Background(this IContainer container, string color) => container;
    public static IContainer BorderTop(this IContainer container, float value) => container;
    public static IContainer BorderBottom(this IContainer container, float value) => container;
    public static IContainer BorderColor(this IContainer container, string color) => container;
    public static IContainer Padding(this IContainer container, float value) => container;
    public static IContainer PaddingVertical(this IContainer container, float value) => container;
    public static IContainer PaddingLeft(this IContainer container, float value) => container;
    public static IContainer AlignLeft(this IContainer container) => container;
    public static IContainer AlignCenter(this IContainer container) => container;
    public static IContainer AlignRight(this IContainer container) => container;
    public static IContainer AlignMiddle(this IContainer container) => container;
    public static IContainer AlignBottom(this IContainer container) => container;
}
