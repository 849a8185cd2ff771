namespace VelraNo.Application.DTOs.Requests.LabKit;

public class GetLabKitResponse
{
}
