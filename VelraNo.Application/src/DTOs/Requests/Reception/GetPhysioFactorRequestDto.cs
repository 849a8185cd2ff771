namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The reception whose physiotherapy factor is printed.
/// </summary>
public class GetPhysioFactorRequestDto
{
    public int ReceptionId { get; set; }
}
