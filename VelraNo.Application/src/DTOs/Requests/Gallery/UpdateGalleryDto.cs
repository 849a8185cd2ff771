/*
 * Edits one gallery item, chosen by Id, with the same fields as AddGalleryImageDto. It carries a
 * single Image instead of a file list.
 */
namespace VelraNo.Application.DTOs.Requests.Gallery;

public class UpdateGalleryDto
{
    public int ImageTypeId { get; set; }
    public int PatientId { get; set; }
    public int? DoctorId { get; set; }
    public DateTime TakePictureDate { get; set; }
    public string? TakePicturePlace { get; set; }
    public string? Comment { get; set; }
    public int Id { get; set; }
    public Microsoft.AspNetCore.Http.IFormFile Image { get; set; }
}
