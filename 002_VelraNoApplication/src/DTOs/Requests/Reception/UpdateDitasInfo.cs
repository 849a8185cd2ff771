namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The request of IReceptionService.UpdateDitasInfoAsync: a reception's Ditas references
/// (DitasCompositionId, DitasPatientId on Reception). Nothing implements or calls it yet, so it
/// carries no members.
/// </summary>
public class UpdateDitasInfo
{
}
