namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The reception whose service providers are listed.
/// </summary>
public class GetReceptionProvidersParams
{
    public int ReceptionId { get; set; }
}
