namespace VelraNo.Application.DTOs.Requests.DoctorDepartment;

public class GetDoctorDepartmentDto
{
    public int Id { get; set; }
    public int DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public bool TechnicalAssistant { get; set; }
    public int? DefaultRoomId { get; set; }
}
