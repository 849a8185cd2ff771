/*
 * Shift time search text Q plus an optional reception-visibility filter.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.ShiftTime;

public class GetShiftTimeRequestDto
{
    public string Q { get; set; }
    public bool? DisplayInReception { get; set; }
}
