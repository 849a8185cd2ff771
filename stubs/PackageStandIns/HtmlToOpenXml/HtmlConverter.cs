// Stands in for the HtmlToOpenXml package (not served by NuGet here): HTML turned into OpenXml
// (Word) paragraphs through DocumentFormat.OpenXml, with the HTML parsed by HtmlAgilityPack.
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using HtmlAgilityPack;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;

namespace HtmlToOpenXml;

/// <summary>
/// Converts HTML into paragraphs of a Word document that the converter holds in memory. Block
/// elements start paragraphs, b/strong, i/em and u give bold, italic and underlined runs, br breaks
/// a line, and images given as base64 data URIs are embedded as image parts of the document.
/// </summary>
public class HtmlConverter
{
    private const long EmusPerPixel = 9525;
    private const int DefaultImagePixels = 100;

    private static readonly HashSet<string> BlockElements =
    [
        "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "tr", "blockquote", "pre",
        "section", "article", "header", "footer", "table", "ul", "ol", "body", "html"
    ];

    private readonly MainDocumentPart mainPart;
    private uint drawingId;

    public HtmlConverter()
    {
        var document = WordprocessingDocument.Create(new MemoryStream(), WordprocessingDocumentType.Document);
        mainPart = document.AddMainDocumentPart();
        mainPart.Document = new Document(new Body());
    }

    /// <summary>
    /// Appends the paragraphs of the HTML to the document's body and returns them with the images
    /// embedded for them, in the order they appear. Empty HTML gives no paragraph and no image.
    /// </summary>
    public Task<HtmlConversionResult> ConvertHTML(string html)
    {
        var state = new ConversionState();
        var htmlDocument = new HtmlDocument();
        htmlDocument.LoadHtml(html ?? string.Empty);

        foreach (var node in htmlDocument.DocumentNode.ChildNodes)
            Convert(node, new RunProperties(), state);
        state.CloseParagraph();

        var body = mainPart.Document!.Body!;
        foreach (var paragraph in state.Paragraphs)
            body.AppendChild(paragraph);

        return Task.FromResult(new HtmlConversionResult(state.Paragraphs, state.Images));
    }

    private void Convert(HtmlNode node, RunProperties format, ConversionState state)
    {
        switch (node.NodeType)
        {
            case HtmlNodeType.Comment:
                return;
            case HtmlNodeType.Text:
                var text = HtmlEntity.DeEntitize(node.InnerText);
                if (text.Trim().Length == 0 && state.Current == null)
                    return;
                state.AddRun(new Run(
                    (RunProperties)format.CloneNode(true),
                    new Text(text) { Space = SpaceProcessingModeValues.Preserve }));
                return;
        }

        var name = node.Name.ToLowerInvariant();
        if (name is "script" or "style" or "head")
            return;

        if (name == "br")
        {
            state.AddRun(new Run(new Break()));
            return;
        }

        if (name == "img")
        {
            AddImage(node, state);
            return;
        }

        var childFormat = (RunProperties)format.CloneNode(true);
        switch (name)
        {
            case "b" or "strong" or "h1" or "h2" or "h3" or "h4" or "h5" or "h6" or "th":
                childFormat.Bold ??= new Bold();
                break;
            case "i" or "em":
                childFormat.Italic ??= new Italic();
                break;
            case "u":
                childFormat.Underline ??= new Underline { Val = UnderlineValues.Single };
                break;
        }

        var isBlock = BlockElements.Contains(name);
        if (isBlock)
            state.CloseParagraph();
        foreach (var child in node.ChildNodes)
            Convert(child, childFormat, state);
        if (isBlock)
            state.CloseParagraph();
    }

    /// <summary>
    /// Embeds an image given as a base64 data URI; other sources (files, web addresses) are not
    /// fetched and are left out.
    /// </summary>
    private void AddImage(HtmlNode node, ConversionState state)
    {
        var source = node.GetAttributeValue("src", string.Empty).Trim();
        var comma = source.IndexOf(',');
        if (!source.StartsWith("data:", StringComparison.OrdinalIgnoreCase) || comma < 0)
            return;

        var header = source[5..comma];
        if (!header.EndsWith(";base64", StringComparison.OrdinalIgnoreCase))
            return;
        var contentType = header[..^7].ToLowerInvariant();
        var partType = contentType switch
        {
            "image/png" => ImagePartType.Png,
            "image/jpeg" or "image/jpg" => ImagePartType.Jpeg,
            "image/gif" => ImagePartType.Gif,
            "image/bmp" => ImagePartType.Bmp,
            _ => (PartTypeInfo?)null
        };
        if (partType == null)
            return;

        byte[] bytes;
        try
        {
            bytes = System.Convert.FromBase64String(source[(comma + 1)..]);
        }
        catch (FormatException)
        {
            return;
        }

        var imagePart = mainPart.AddImagePart(partType.Value);
        using (var data = new MemoryStream(bytes))
            imagePart.FeedData(data);
        var relationshipId = mainPart.GetIdOfPart(imagePart);

        var width = node.GetAttributeValue("width", DefaultImagePixels);
        var height = node.GetAttributeValue("height", DefaultImagePixels);
        state.AddRun(new Run(CreateDrawing(relationshipId, width * EmusPerPixel, height * EmusPerPixel)));
        state.Images.Add(new HtmlImage(relationshipId, contentType,
            $"data:{contentType};base64,{System.Convert.ToBase64String(bytes)}"));
    }

    private Drawing CreateDrawing(string relationshipId, long width, long height)
    {
        var id = ++drawingId;
        var name = $"Picture {id}";
        return new Drawing(
            new DW.Inline(
                new DW.Extent { Cx = width, Cy = height },
                new DW.EffectExtent { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                new DW.DocProperties { Id = id, Name = name },
                new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                new A.Graphic(
                    new A.GraphicData(
                        new PIC.Picture(
                            new PIC.NonVisualPictureProperties(
                                new PIC.NonVisualDrawingProperties { Id = 0U, Name = name },
                                new PIC.NonVisualPictureDrawingProperties()),
                            new PIC.BlipFill(
                                new A.Blip { Embed = relationshipId },
                                new A.Stretch(new A.FillRectangle())),
                            new PIC.ShapeProperties(
                                new A.Transform2D(
                                    new A.Offset { X = 0L, Y = 0L },
                                    new A.Extents { Cx = width, Cy = height }),
                                new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                    { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            {
                DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U
            });
    }

    private sealed class ConversionState
    {
        public List<Paragraph> Paragraphs { get; } = [];
        public List<HtmlImage> Images { get; } = [];
        public Paragraph? Current { get; private set; }

        public void AddRun(Run run)
        {
            Current ??= new Paragraph();
            Current.AppendChild(run);
        }

        public void CloseParagraph()
        {
            if (Current == null)
                return;
            Paragraphs.Add(Current);
            Current = null;
        }
    }
}

/// <summary>
/// What one conversion appended to the document: its paragraphs and the images embedded in them.
/// </summary>
public record HtmlConversionResult(IReadOnlyList<Paragraph> Paragraphs, IReadOnlyList<HtmlImage> Images);

/// <summary>
/// An image embedded by a conversion: the id of its part in the document, its content type, and its
/// bytes as a base64 data URI.
/// </summary>
public record HtmlImage(string RelationshipId, string ContentType, string ImageData);
