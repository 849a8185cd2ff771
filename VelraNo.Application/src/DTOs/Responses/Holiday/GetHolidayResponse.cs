/*
 * Names one holiday by its id, title and date.
 */
namespace VelraNo.Application.DTOs.Responses.Holiday;

public class GetHolidayResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public DateTime Date { get; set; }
}
