/*
 * Copies the service shifts of one source day onto the listed destination days.
 */
namespace VelraNo.Application.DTOs.Requests.CenterServiceShift;

public class CopyDailyCenterServiceShiftRequestDto
{
    public DateOnly SourceDate { get; set; }
    public DateOnly[] DestinationDate { get; set; }
}
