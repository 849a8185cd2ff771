/*
 * Asks to copy a secretary shift into months of one Persian year; the source is named by an
 * optional id or an optional current-shift request.
 */
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;

namespace VelraNo.Application.DTOs.Requests.CenterSecretaryShift;

public class CopyCenterSecretaryShiftRequestDto
{
    public int? SourceShiftId { get; set; }
    public CurrentShiftRequestDto? SourceShiftDate { get; set; }
    public int PersianYear { get; set; }
    public int[] DestinationMonths { get; set; }
}
