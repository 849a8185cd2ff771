namespace VelraNo.Shared.Constants;

/// <summary>
/// مسیرهای ذخیره فایل برای تماس تصویری
/// </summary>
public static class FileUploadConstants
{
    // Physical paths
    public const string OnlineConsultantSoundsPath = @"uploadFiles\onlineConsultant\sounds";
    /// <summary>
    /// The folder name is capitalized here but not in the sounds path; on a case-sensitive file
    /// system these point to different folders.
    /// </summary>
    public const string OnlineConsultantImagesPath = @"uploadFiles\OnlineConsultant\images";

    // Web paths (for serving static files)
    public const string OnlineConsultantSoundsWebPath = "/uploadFiles/onlineConsultant/sounds/";
    /// <summary>
    /// Web paths use forward slashes and a trailing slash; the physical paths use backslashes.
    /// </summary>
    public const string OnlineConsultantImagesWebPath = "/uploadFiles/onlineConsultant/images/";
}
