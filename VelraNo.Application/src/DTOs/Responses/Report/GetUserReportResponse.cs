namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One user of the center with the role the user holds there (0 when none).
/// </summary>
public class GetUserReportResponse
{
    public int Id { get; set; }
    public string Fullname { get; set; }
    public string NationCode { get; set; }
    public string Username { get; set; }
    public int RoleId { get; set; }
}
