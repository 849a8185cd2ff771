/*
 * Holds the title and description of a new interest entry.
 */
namespace VelraNo.Application.DTOs.Requests.Interests;

public class AddInterestDto
{
    public string Title { get; set; }
    public string Description { get; set; }
}
