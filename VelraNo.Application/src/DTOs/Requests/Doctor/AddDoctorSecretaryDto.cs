/*
 * Links one doctor to the listed secretaries by their ids.
 */
namespace VelraNo.Application.DTOs.Requests.Doctor;

public class AddDoctorSecretaryDto
{
    public int DoctorId { get; set; }
    public IEnumerable<int> SecretaryIds { get; set; }
}
