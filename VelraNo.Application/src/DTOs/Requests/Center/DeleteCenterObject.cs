/*
 * Identifies the object with this Id to delete, within a clinic or office.
 */
namespace VelraNo.Application.DTOs.Requests.Center;

public class DeleteCenterObject
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int Id { get; set; }
}
