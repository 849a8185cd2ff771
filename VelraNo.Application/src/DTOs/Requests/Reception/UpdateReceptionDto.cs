namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A submitted reception sent again with its changes.
/// </summary>
public class UpdateReceptionDto : AddReceptionDto
{
    public int ReceptionId { get; set; }
}
