namespace VelraNo.Application.DTOs.Requests.MaterialCustomCode;

public class UpdateMaterialCustomCodeDto : AddMaterialCustomCodeDto
{
    public int Id { get; set; }
}
