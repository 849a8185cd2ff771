/*
 * A new patient group needs only a Title.
 */
namespace VelraNo.Application.DTOs.Requests.PatientGroup;

public class CreatePatientGroupDto
{
    public string Title { get; set; }
}
