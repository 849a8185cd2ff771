namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A doctor or assistant who provided a service of a reception, with the share.
/// </summary>
public class GetReceptionProvidersDto
{
    public int DoneServiceId { get; set; }
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public string FullName { get; set; }
    public long? UserShareAmount { get; set; }
}
