/*
 * Extends the clinic list item with an English name, logo, fax number, website and email.
 */
namespace VelraNo.Application.DTOs.Responses.Clinic;

public class ClinicForResponse : ClinicListForResponse
{
    public string EnglishName { get; set; }
    public string Logo { get; set; }
    public string FaxNumber { get; set; }
    public string Website { get; set; }
    public string Email { get; set; }
}
