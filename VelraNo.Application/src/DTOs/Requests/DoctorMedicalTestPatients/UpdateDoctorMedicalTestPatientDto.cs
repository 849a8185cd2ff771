/*
 * Update forms of the patient test requests, adding the record Id.
 */
using System.Collections.Generic;

namespace VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

public class UpdateDoctorMedicalTestPatientRequestDto : AddDoctorMedicalTestPatientRequestDto
{
    public int Id { get; set; }
    /// <summary>
    /// Declared with new, so it hides the base Items: code holding the object as the base type
    /// reads and writes a separate property.
    /// </summary>
    public new ICollection<AddDoctorMedicalTestPatientItemRequestDto> Items { get; set; }
}

public class UpdateDoctorMedicalTestPatientItemRequestDto : AddDoctorMedicalTestPatientItemRequestDto
{
    public new int Id { get; set; }
}
