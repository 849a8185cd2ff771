namespace VelraNo.Application.DTOs.Responses.DentalStatus;

public class DentalStatusResponse
{
}
