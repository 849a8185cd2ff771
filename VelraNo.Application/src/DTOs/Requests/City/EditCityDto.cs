/*
 * New name and state for the city with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.City;

public class EditCityDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int StateId { get; set; }
}
