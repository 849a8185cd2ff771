/*
 * Response row for one test assigned to a doctor, carrying the ids and display names of both.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorMedicalTests;

public class GetDoctorMedicalTestResponse
{
    public int Id { get; set; }
    public int DoctorId { get; set; }
    public string DoctorFullName { get; set; }
    public int MedicalTestId { get; set; }
    public string MedicalTestTitle { get; set; }
}
