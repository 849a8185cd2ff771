/*
 * Every create field plus Id, which picks the patient to edit.
 */
namespace VelraNo.Application.DTOs.Requests.Patient;

public class PatientForEditDto : PatientForCreateDto
{
    public int Id { get; set; }
}
