namespace VelraNo.Application.DTOs.Requests.LabKit;

public class GetLabKitResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Deletion is a flag, so a deleted kit can still appear in a response.
    /// </summary>
    public bool IsDelete { get; set; }
}
