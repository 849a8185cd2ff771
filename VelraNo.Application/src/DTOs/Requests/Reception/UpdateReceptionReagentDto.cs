namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A reception's reagent; null clears it.
/// </summary>
public class UpdateReceptionReagentDto
{
    public int ReceptionId { get; set; }
    public int? ReagentId { get; set; }
}
