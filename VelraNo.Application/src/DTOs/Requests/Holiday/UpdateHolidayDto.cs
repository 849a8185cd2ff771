/*
 * Request to change the title and date of the holiday with the given Id; it does not inherit
 * BaseCenterDto.
 */
namespace VelraNo.Application.DTOs.Requests.Holiday;

public class UpdateHolidayDto
{
    public int Id { get; set; }

    public string Title { get; set; }

    public DateTime Date { get; set; }
}
