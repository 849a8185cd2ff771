/*
 * Adds Id to Title to pick the group to change.
 */
namespace VelraNo.Application.DTOs.Requests.PatientGroup;

public class UpdatePatientGroupDto : CreatePatientGroupDto
{
    public int Id { get; set; }
}
