/*
 * Checks ImageHelper.CompressImage on a decodable picture and on bytes that are not a picture.
 */
using SkiaSharp;
using VelraNo.Application.Helpers;

namespace VelraNo.Tests.Services;

public class ImageHelperTests
{
    [Fact]
    public async Task A_large_picture_is_scaled_to_1920_pixels_and_saved_as_jpeg()
    {
        var info = new SKImageInfo(2400, 600, SKColorType.Rgba8888, SKAlphaType.Opaque);
        var pixels = new byte[info.BytesSize];
        new Random(7).NextBytes(pixels);
        // Noise from a fixed seed makes a large PNG that is the same on every run.
        var png = SKImage.FromPixelCopy(info, pixels).Encode(SKEncodedImageFormat.Png, 100).ToArray();

        var compressed = await ImageHelper.CompressImage(png);

        using var codec = SKCodec.Create(new MemoryStream(compressed));
        Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
        // Scaling 2400 by 600 down to a width of 1920 keeps the 4:1 ratio, which gives a height of
        // 480.
        Assert.Equal((1920, 480), (codec.Info.Width, codec.Info.Height));
    }

    [Fact]
    public async Task Bytes_that_are_no_picture_come_back_as_they_are()
    {
        byte[] text = "not a picture"u8.ToArray();
        // Assert.Same requires the very same array instance to come back, not an equal copy.
        Assert.Same(text, await ImageHelper.CompressImage(text));
    }
}
