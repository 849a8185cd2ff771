/*
 * Response shape for a patient's test record under a doctor, with display names and one item per
 * test result.
 */
using System.Collections.Generic;

namespace VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

public class GetDoctorMedicalTestPatientResponsDto
{
    public int Id { get; set; }
    public int DoctorId { get; set; }
    public string DoctorFullName { get; set; }
    public int PatientId { get; set; }
    public string PatientFullName { get; set; }
    public ICollection<GetMedicalTestPatientItemRequestDto> Items { get; set; }
}

/// <summary>
/// Each result item ties the test value to the done service, service and reception it belongs to,
/// with an optional status.
/// </summary>
public class GetMedicalTestPatientItemRequestDto
{
    public int Id { get; set; }
    public string MedicalTestTitle { get; set; }
    public int MedicalTestId { get; set; }
    public string Value { get; set; }
    public int DoneServiceId { get; set; }
    public LabTestStatus? StatusId { get; set; }
    public int ServiceId { get; set; }
    public int ReceptionId { get; set; }
}
