namespace VelraNo.Application.DTOs.Requests.Laboratory;

/// <summary>
/// A test column of the lab work list; Order is its place in the custom work list, 0 without one.
/// </summary>
public class ServiceDetailForWorkListModel(int id, string title, string defaultResult, int? groupId, bool isDifferential, bool isParent)
{
    public int Id { get; set; } = id;
    public string Title { get; set; } = title;
    public string DefaultResult { get; set; } = defaultResult;
    public int? GroupId { get; set; } = groupId;
    public bool IsDifferential { get; set; } = isDifferential;
    public bool IsParent { get; set; } = isParent;
    public int Order { get; set; }
}
