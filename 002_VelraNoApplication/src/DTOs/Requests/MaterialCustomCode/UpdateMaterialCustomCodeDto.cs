namespace VelraNo.Application.DTOs.Requests.MaterialCustomCode;

public class UpdateMaterialCustomCodeDto
{
    public int Id { get; set; }
}
