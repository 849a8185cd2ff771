/*
 * Request to add a titled holiday on a date, with the center fields inherited from BaseCenterDto.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.Holiday;

public class AddHolidayDto : BaseCenterDto
{
    public string Title { get; set; }

    public DateTime Date { get; set; }
}
