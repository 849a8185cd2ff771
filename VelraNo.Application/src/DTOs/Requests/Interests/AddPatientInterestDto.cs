/*
 * Links one patient to one interest by id, with a description and an optional reception.
 */
namespace VelraNo.Application.DTOs.Requests.Interests;

public class AddPatientInterestDto
{
    public int PatientId { get; set; }
    public int InterestsId { get; set; }
    public string Description { get; set; }
    public int? ReceptionId { get; set; }
}
