/*
 * Names the done service to re-treat and the doctor who does it.
 */
namespace VelraNo.Application.DTOs.Requests.Reception;

public class RetreatmentRequestDto
{
    public int DoneServiceId { get; set; }
    public int DoctorId { get; set; }
}
