/*
 * An office's id, title, English name, phone and fax numbers, summary, address, website and email,
 * with an optional CityId and a Logo held as a string.
 */
namespace VelraNo.Application.DTOs.Requests.Office;

public class OfficeDto
{
    public int? CityId { get; set; }
    public string Logo { get; set; }
    public int Id { get; set; }
    public string Title { get; set; }
    public string EnglishName { get; set; }
    public string PrimaryPhoneNumber { get; set; }
    public string SecondaryPhoneNumber { get; set; }
    public string Summary { get; set; }
    public string FaxNumber { get; set; }
    public string Address { get; set; }
    public string Website { get; set; }
    public string Email { get; set; }
}
