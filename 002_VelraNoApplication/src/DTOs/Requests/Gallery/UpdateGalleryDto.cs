namespace VelraNo.Application.DTOs.Requests.Gallery;

public class UpdateGalleryDto
{
    public int ImageTypeId { get; set; }
    public int PatientId { get; set; }
    public int? DoctorId { get; set; }
    public int Id { get; set; }
    public Microsoft.AspNetCore.Http.IFormFile Image { get; set; }
}
