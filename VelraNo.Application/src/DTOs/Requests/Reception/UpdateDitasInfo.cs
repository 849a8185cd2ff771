namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The request of IReceptionService.UpdateDitasInfoAsync: a reception's Ditas references.
/// </summary>
public class UpdateDitasInfo
{
    public int ReceptionId { get; set; }
    public string DitasCompositionId { get; set; }
    public string DitasPatientId { get; set; }
}
