namespace VelraNo.Application.DTOs.Requests.ReasonForReference;

public class PrescribeGroupDrugResponse
{
}
