namespace VelraNo.Application.DTOs.Responses.ReasonForReference;

public class PrescribeGroupTaminParaclinicResponse
{
}
