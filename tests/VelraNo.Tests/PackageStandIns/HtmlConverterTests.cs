/*
 * Feeds small HTML strings to HtmlConverter.ConvertHTML and checks the paragraphs and images it
 * returns. An inline data image is embedded as a Drawing and listed with its data URI. An image
 * given by a relative path is not listed.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using HtmlToOpenXml;

namespace VelraNo.Tests.PackageStandIns;

public class HtmlConverterTests
{
    // A 1x1 PNG.
    private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==";

    [Fact]
    public async Task Html_becomes_paragraphs_and_its_image_is_embedded()
    {
        var result = await new HtmlConverter().ConvertHTML(
            $"<p>سلام <b>دنیا</b></p><div><img src=\"data:image/png;base64,{Png}\" width=\"20\" height=\"10\"></div>");

        Assert.Equal(2, result.Paragraphs.Count);
        Assert.Equal("سلام دنیا", result.Paragraphs[0].InnerText);
        // The bold text is the last run of the first paragraph, so its run properties must carry
        // Bold.
        Assert.NotNull(result.Paragraphs[0].Elements<Run>().Last().RunProperties?.Bold);
        var image = Assert.Single(result.Images);
        Assert.Equal($"data:image/png;base64,{Png}", image.ImageData);
        Assert.Single(result.Paragraphs[1].Descendants<Drawing>());
    }

    [Fact]
    public async Task Html_without_an_image_gives_no_image()
    {
        var result = await new HtmlConverter().ConvertHTML("<p>متن <img src=\"images/a.png\"></p>");

        Assert.Empty(result.Images);
        Assert.Single(result.Paragraphs);
    }
}
