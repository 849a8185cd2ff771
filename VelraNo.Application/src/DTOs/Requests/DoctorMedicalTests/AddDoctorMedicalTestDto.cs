/*
 * Request assigning several medical tests to a doctor; Required rejects a null id array but not an
 * empty one.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorMedicalTests;

public class AddDoctorMedicalTestDto
{
    [Required]
    public int DoctorId { get; set; }
    [Required]
    public int[] MedicalTestIds { get; set; }
}
