namespace VelraNo.Application.DTOs.Responses.CenterTariff;

public class CenterTariffListResponse
{
}
