/*
 * Patient profile with identity, contact, birth and location fields, along with the centers the
 * patient is linked to.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetPatientByIdResponse
{
    /// <summary>
    /// A sequence of Guids, so one patient can list any number of centers.
    /// </summary>
    public IEnumerable<Guid> CenterId { get; set; }
    public string FirstName { get; set; }
    public string? LastName { get; set; }
    public int PatientId { get; set; }
    public string? NationalCode { get; set; }
    public string Mobile { get; set; }
    public DateTime? BirthDate { get; set; }
    public string? Email { get; set; }
    /// <summary>
    /// Gender is a plain int here, not an enum.
    /// </summary>
    public int Gender { get; set; }
    public string? CityName { get; set; }
    public string? StateName { get; set; }
    public string PhoneNumber { get; set; }
}
