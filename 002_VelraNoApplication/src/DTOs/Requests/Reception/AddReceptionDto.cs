namespace VelraNo.Application.DTOs.Requests.Reception;

public class AddReceptionDto
{
    public string ReceptionInfo { get; set; }
    public List<ReceptionServiceDto> DoneServices { get; set; }
    public int CreatorId { get; set; }
}
