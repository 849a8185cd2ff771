/*
 * Describes one gallery image of a patient, with its type, optional doctor, reception and gallery
 * links, dates, place, comment and file name.
 */
namespace VelraNo.Application.DTOs.Responses.Gallery;

public class GalleryForResponse
{
    public int Id { get; set; }
    public int ImageId { get; set; }
    public string? Image { get; set; }
    public int ImageTypeId { get; set; }
    public int PatientId { get; set; }
    public int? DoctorId { get; set; }
    public DateTime TakePictureDate { get; set; }
    public DateTime? EditPictureDate { get; set; }
    public string? TakePicturePlace { get; set; }
    public string? Comment { get; set; }
    public int? ReceptionId { get; set; }
    public int? GalleryId { get; set; }
    public string? FileName { get; set; }
    /// <summary>
    /// Computed from FileName on each read: scan.jpg gives .jpg, a name with no extension gives an
    /// empty string, and a null name gives null.
    /// </summary>
    public string? FileExtension => Path.GetExtension(FileName);

}
