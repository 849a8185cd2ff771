namespace VelraNo.Application.DTOs.Requests.PatientGroup;

public class UpdatePatientGroupDto
{
    public int Id { get; set; }
}
