/*
 * Holds the readable fields of one patient for an export row, including the deleted flag so
 * removed patients can be told apart.
 */
namespace VelraNo.Application.DTOs.Responses.Patient;

/// <summary>
/// One row of the patients' Excel list.
/// </summary>
public class PatientExportToExcelResponse
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string NationalCode { get; set; }
    public string FatherName { get; set; }
    public string Mobile { get; set; }
    public string SmsPhone { get; set; }
    /// <summary>
    /// Nullable, since a patient may have no birth date.
    /// </summary>
    public DateTime? BirthDate { get; set; }
    public string InsuranceName { get; set; }
    public string HomeAddress { get; set; }
    public bool IsDelete { get; set; }
}
