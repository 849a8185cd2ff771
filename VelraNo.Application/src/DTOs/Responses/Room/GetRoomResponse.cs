namespace VelraNo.Application.DTOs.Responses.Room;

/// <summary>
/// One room of a department as the room lists show it; the department's name comes flattened
/// from Department.
/// </summary>
public class GetRoomResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public RoomType? Type { get; set; }
    public string QueueDisplayIp { get; set; }
    public int? CustomId { get; set; }
    public int? RoomNumber { get; set; }
    public int? QueueStartNumber { get; set; }
    public string CallServiceHost { get; set; }
}
