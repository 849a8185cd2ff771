namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class NoneGeneratedAccObjectResponseDto
{
    public int Id { get; set; }
    public string InitCode { get; set; }
    public string Name { get; set; }
    public int? DoctorId { get; set; }
    public int? PatientId { get; set; }
}
