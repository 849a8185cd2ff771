namespace VelraNo.Application.DTOs.Responses.Assitant;

/// <summary>
/// One assistant of the current center as the list query reads it, before it is mapped to
/// SecretaryListResponse; IsDelete is filled after the query.
/// </summary>
public class AssistantDbSelect
{
    public global::VelraNo.Domain.Entities.User User { get; set; }
    public int? DefaultRoomId { get; set; }
    public bool WithoutLogin { get; set; }
    public int? CustomId { get; set; }
    public int ServiceDeliveryDurationInMinutes { get; set; }
    public bool IsDelete { get; set; }
}
