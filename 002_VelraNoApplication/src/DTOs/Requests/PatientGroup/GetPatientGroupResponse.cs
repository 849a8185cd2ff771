namespace VelraNo.Application.DTOs.Requests.PatientGroup;

public class GetPatientGroupResponse
{
}
