namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The reception whose receipt was printed once more.
/// </summary>
public class UpdateReceptionPrintCountRequest
{
    public int ReceptionId { get; set; }
}
