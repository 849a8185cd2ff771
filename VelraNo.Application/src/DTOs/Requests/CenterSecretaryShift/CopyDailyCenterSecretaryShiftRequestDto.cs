/*
 * Copies the secretary shifts of one source day onto the listed destination days.
 */
namespace VelraNo.Application.DTOs.Requests.CenterSecretaryShift;

public class CopyDailyCenterSecretaryShiftRequestDto
{
    public DateOnly SourceDate { get; set; }
    public DateOnly[] DestinationDate { get; set; }
}
