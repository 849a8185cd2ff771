namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The reception to revoke and why.
/// </summary>
public class RevokeReceptionDto
{
    public int ReceptionId { get; set; }
    public string Description { get; set; }
}
