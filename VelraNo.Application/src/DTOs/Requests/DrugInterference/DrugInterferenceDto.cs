/*
 * A drug interference entry with id, title, description and an optional national number.
 */
namespace VelraNo.Application.DTOs.Requests.DrugInterference;

public class DrugInterferenceDto
{
    public int Id { get; set; }
    public string Description { get; set; }
    public string? NationalNumber { get; set; }
    public string Title { get; set; }
}
