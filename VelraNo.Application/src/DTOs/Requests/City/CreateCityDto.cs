/*
 * A new city's name and the state it belongs to.
 */
namespace VelraNo.Application.DTOs.Requests.City;

public class CreateCityDto
{
    public string Name { get; set; }
    public int StateId { get; set; }
}
