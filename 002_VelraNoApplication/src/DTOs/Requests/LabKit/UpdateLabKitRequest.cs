namespace VelraNo.Application.DTOs.Requests.LabKit;

public class UpdateLabKitRequest
{
}
