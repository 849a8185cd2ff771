/*
 * Links a patient to one interest, with the interest's name and a description.
 */
namespace VelraNo.Application.DTOs.Responses.Interests;

public class GetPatientInterestResponse
{
	public int Id { get; set; }

	public int PatientId { get; set; }

	public int InterestsId { get; set; }

	public string InterestName { get; set; }

	public string Description { get; set; }
}
