namespace VelraNo.Application.DTOs.Requests.Laboratory;

public class WorkListPage
{
    public string Headers { get; set; }
    public string Rows { get; set; }
}
