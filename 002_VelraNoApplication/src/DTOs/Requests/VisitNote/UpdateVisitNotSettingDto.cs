namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class UpdateVisitNotSettingDto
{
    public int DoctorId { get; set; }
}
