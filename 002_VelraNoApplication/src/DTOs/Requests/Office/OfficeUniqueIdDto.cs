namespace VelraNo.Application.DTOs.Requests.Office;

public class OfficeUniqueIdDto
{
}
