/*
 * Names a new related-image group for one doctor and one patient.
 */
namespace VelraNo.Application.DTOs.Requests.RelatedImageGroup;

public class AddRelatedImageGroupDto
{
    public string Name { get; set; }
    public int DoctorId { get; set; }
    public int PatientId { get; set; }
}
