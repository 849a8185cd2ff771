namespace VelraNo.Application.DTOs.Requests.LabKit;

/// <summary>
/// Inherits Name with its Required and 250-character rules, and adds Id.
/// </summary>
public class UpdateLabKitRequest : CreateLabKitRequest
{
    public int Id { get; set; }
}
