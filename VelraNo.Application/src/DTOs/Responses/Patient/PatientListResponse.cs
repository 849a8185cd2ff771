/*
 * Carries one patient as a list row: ids, archive code, deleted flag, names, national code, phones
 * and insurance id.
 */
namespace VelraNo.Application.DTOs.Responses.Patient;

public class PatientListResponse
{
    public int Id { get; set; }
    public int CustomId { get; set; }
    public string ArchiveCode { get; set; }
    public bool IsDelete { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string NationalCode { get; set; }
    public string Mobile { get; set; }
    public string SmsPhone { get; set; }
    public int? InsuranceId { get; set; }
}
