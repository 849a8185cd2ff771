/*
 * Names the doctor to add as a reception result approver.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionResultApprover;

public class CreateReceptionResultApproverDto
{
    public int DoctorId { get; set; }
}
