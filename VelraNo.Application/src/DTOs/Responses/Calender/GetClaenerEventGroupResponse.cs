namespace VelraNo.Application.DTOs.Responses.Calender;

/// <summary>
/// The CalenderEventGroup's own columns, matched by name.
/// </summary>
public class GetClaenerEventGroupResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Title { get; set; }
    public string BackgroundColor { get; set; }
    public string BorderColor { get; set; }
    public string TextColor { get; set; }
}
