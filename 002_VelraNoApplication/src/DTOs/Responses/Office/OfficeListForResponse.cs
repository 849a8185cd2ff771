namespace VelraNo.Application.DTOs.Responses.Office;

public class OfficeListForResponse
{
}
