namespace VelraNo.Application.DTOs.Requests.Reception;

public class ReceptionServiceDto
{
    public int Count { get; set; }
    public int CenterServiceDetailId { get; set; }
}
