namespace VelraNo.Application.DTOs.Responses.TreatmentPeriod;

public class GetTreatmentPeriodResponse
{
}
