namespace VelraNo.Application.DTOs.Requests.CenterSecretaryShift;

/// <summary>
/// A secretary in a shift range.
/// </summary>
public class CenterSecretaryShiftRangePeronDto
{
    public int SecretaryId { get; set; }
}
