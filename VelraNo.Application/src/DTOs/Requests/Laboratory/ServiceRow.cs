namespace VelraNo.Application.DTOs.Requests.Laboratory;

/// <summary>
/// One test of a printed work-list page; Results[i] belongs to the page's Headers[i].
/// </summary>
public class ServiceRow
{
    public string Title { get; set; }
    public List<DoneServiceResult> Results { get; set; } = [];
}
