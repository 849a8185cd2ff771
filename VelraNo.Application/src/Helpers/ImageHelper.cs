using Microsoft.AspNetCore.Http;
using SkiaSharp;

namespace VelraNo.Application.Helpers;

/// <summary>
/// Shrinks uploaded pictures (user photos, gallery images) before they are stored: the picture is
/// scaled down so that its longer side is at most 1920 pixels and saved as a JPEG of quality 75,
/// transparent parts on white. Bytes that are not a picture, or that would not get smaller, come
/// back as they are.
/// </summary>
public static class ImageHelper
{
    private const int MaxSide = 1920;
    private const int Quality = 75;

    public static async Task<byte[]> CompressImage(IFormFile file)
    {
        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        return await CompressImage(stream.ToArray());
    }

    public static Task<byte[]> CompressImage(byte[] image)
    {
        using var source = SKImage.FromEncodedData(image);
        if (source is null)
            return Task.FromResult(image);

        var scale = Math.Min(1d, (double)MaxSide / Math.Max(source.Width, source.Height));
        var width = Math.Max(1, (int)Math.Round(source.Width * scale));
        var height = Math.Max(1, (int)Math.Round(source.Height * scale));

        using var surface = SKSurface.Create(new SKImageInfo(width, height));
        surface.Canvas.Clear(SKColors.White);
        surface.Canvas.DrawImage(source, new SKRect(0, 0, width, height), new SKSamplingOptions(SKCubicResampler.Mitchell));
        using var result = surface.Snapshot();
        using var data = result.Encode(SKEncodedImageFormat.Jpeg, Quality);

        var compressed = data.ToArray();
        return Task.FromResult(compressed.Length < image.Length ? compressed : image);
    }
}
