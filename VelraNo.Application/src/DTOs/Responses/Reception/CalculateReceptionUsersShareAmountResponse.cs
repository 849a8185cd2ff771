namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// The share of one doctor or assistant of a reception.
/// </summary>
public class CalculateReceptionUsersShareAmountResponse
{
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public string FullName { get; set; }
    public long ShareAmount { get; set; }
}
