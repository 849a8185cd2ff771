namespace VelraNo.Application.DTOs.Requests.LabKit;

/// <summary>
/// Only Id and Name, for select lists.
/// </summary>
public class GetLabKitSelectList
{
    public int Id { get; set; }
    public string Name { get; set; }
}
