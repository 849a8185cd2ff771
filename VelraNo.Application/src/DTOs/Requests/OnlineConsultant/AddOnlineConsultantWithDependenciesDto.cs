/*
 * Doctor, patient and creator ids for a new consultation, all required ints.
 */
namespace VelraNo.Application.DTOs.Requests.OnlineConsultant;

public class AddOnlineConsultantWithDependenciesDto
{
    public int DoctorId { get; set; }
    public int PatientId { get; set; }
    public int CreatorId { get; set; }
}
