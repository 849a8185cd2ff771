/*
 * Fields for creating a patient. FirstName, PhoneNumber, Nationality and Mobile are non-nullable
 * strings; email, last name, national code and password may be null.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixCreatePatientDto
{
    public string? Email { get; set; }
    public string FirstName { get; set; }
    public string? LastName { get; set; }
    public string PhoneNumber { get; set; }
    public string? NationalCode { get; set; }
    public string Nationality { get; set; }
    public string Mobile { get; set; }
    public string? Password { get; set; }
}
