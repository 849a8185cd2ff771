/*
 * Holds the Id of the interest entry along with the same title and description as AddInterestDto.
 */
namespace VelraNo.Application.DTOs.Requests.Interests;

public class UpdateInterestDto
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
}
