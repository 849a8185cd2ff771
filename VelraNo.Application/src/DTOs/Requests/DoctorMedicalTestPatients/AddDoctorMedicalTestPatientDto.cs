/*
 * Request recording a patient's medical test values under a doctor, with one item per test.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

public class AddDoctorMedicalTestPatientRequestDto
{
    [Required]
    public int DoctorId { get; set; }
    [Required]
    public int PatientId { get; set; }
    /// <summary>
    /// Each item pairs a MedicalTestId with a value held as a string.
    /// </summary>
    public ICollection<AddDoctorMedicalTestPatientItemRequestDto> Items { get; set; }
}

public class AddDoctorMedicalTestPatientItemRequestDto
{
    public int Id { get; set; }
    public int MedicalTestId { get; set; }
    public string Value { get; set; }
}
