namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class UpdateVisitNotSettingDto
{
    public int DoctorId { get; set; }
    public string Text1ForeColor { get; set; }
}
