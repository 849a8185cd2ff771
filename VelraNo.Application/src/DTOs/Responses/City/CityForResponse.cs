/*
 * Carries a city's id and name, with its optional state id and name.
 */
namespace VelraNo.Application.DTOs.Responses.City;

public class CityForResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int? StateId { get; set; }
    public string? StateName { get; set; }
}
