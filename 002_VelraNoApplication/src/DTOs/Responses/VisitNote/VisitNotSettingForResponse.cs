namespace VelraNo.Application.DTOs.Responses.VisitNote;

public class VisitNotSettingForResponse
{
    public string Text1ForeColor { get; set; }
}
