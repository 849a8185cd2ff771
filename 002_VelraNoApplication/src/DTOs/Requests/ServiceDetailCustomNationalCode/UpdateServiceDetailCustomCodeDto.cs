namespace VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode;

public class UpdateServiceDetailCustomCodeDto
{
    public int Id { get; set; }
}
