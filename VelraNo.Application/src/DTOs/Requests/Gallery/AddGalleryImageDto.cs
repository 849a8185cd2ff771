/*
 * Adds gallery images for one patient. All uploaded files share the same image type, picture date,
 * place, comment and SMS flag, and the same optional doctor, reception and done-service links.
 */
namespace VelraNo.Application.DTOs.Requests.Gallery;

public class AddGalleryImageDto
{
    public int ImageTypeId { get; set; }
    public int PatientId { get; set; }
    public int? DoctorId { get; set; }
    public DateTime TakePictureDate { get; set; }
    public string? TakePicturePlace { get; set; }
    public string? Comment { get; set; }
    public bool SendSms { get; set; }
    /// <summary>
    /// Form uploads from ASP.NET Core, so the request binds from multipart form data.
    /// </summary>
    public List<Microsoft.AspNetCore.Http.IFormFile> Files { get; set; }
    public int? DoneServiceId { get; set; }
    public int? ReceptionId { get; set; }
}
