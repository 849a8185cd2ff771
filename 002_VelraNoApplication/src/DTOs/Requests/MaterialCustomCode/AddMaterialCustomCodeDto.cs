namespace VelraNo.Application.DTOs.Requests.MaterialCustomCode;

public class AddMaterialCustomCodeDto
{
    public int InsuranceId { get; set; }
    public int MaterialId { get; set; }
    public string Code { get; set; }
}
