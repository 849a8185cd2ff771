/*
 * Asks for the secretaries of the doctor with this DrId.
 */
namespace VelraNo.Application.DTOs.Requests.Doctor;

public class GetDoctorSecretariesDto
{
    public int DrId { get; set; }
}
