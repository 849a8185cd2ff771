namespace VelraNo.Application.DTOs.Requests.LabKit;

public class GetLabKitByIdResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// True while the kit is turned off by ToggleAsync.
    /// </summary>
    public bool IsDelete { get; set; }
}
