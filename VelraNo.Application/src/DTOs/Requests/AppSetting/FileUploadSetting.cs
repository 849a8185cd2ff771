namespace VelraNo.Application.DTOs.Requests.AppSetting;

/// <summary>
/// Upload rule for one kind of file: the largest size in bytes and the extensions allowed, without
/// a leading dot.
/// </summary>
public class FileUploadSetting
{
    public string Type { get; set; }
    public int MaximumSize { get; set; }
    public string MaximumSizeFriendlyName { get; set; }
    public string[] ValidExtensions { get; set; }
}
