/*
 * Query filter with a required doctor id and an optional patient id.
 */
namespace VelraNo.Application.DTOs.Requests.Gallery;

public class GetGalleryDatesParams
{
    public int DoctorId { get; set; }
    public int? PatientId { get; set; }
}
