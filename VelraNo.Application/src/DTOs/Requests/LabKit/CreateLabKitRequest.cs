using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.LabKit;

public class CreateLabKitRequest
{
    /// <summary>
    /// Validation rejects a missing or empty name, or one over 250 characters.
    /// </summary>
    [Required, MaxLength(250)]
    public string Name { get; set; }
}
