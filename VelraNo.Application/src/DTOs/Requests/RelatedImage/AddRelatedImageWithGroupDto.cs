/*
 * Inherits from BaseCenterDto and adds a doctor, a patient and a group name.
 */
namespace VelraNo.Application.DTOs.Requests.RelatedImage;

public class AddRelatedImageWithGroupDto : BaseCenterDto
{
    public int DoctorId { get; set; }
    public int PatientId { get; set; }
    public string Name { get; set; }
}
