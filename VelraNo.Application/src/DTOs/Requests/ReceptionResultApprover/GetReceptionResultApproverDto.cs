/*
 * Carries an approver's row id, doctor id and full name.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionResultApprover;

public class GetReceptionResultApproverDto
{
    public int Id { get; set; }
    public int DoctorId { get; set; }
    public string FullName { get; set; }
}
