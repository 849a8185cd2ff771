/*
 * Same fields as the add request plus the Id of the code to change.
 */
namespace VelraNo.Application.DTOs.Requests.ExpertiseCustomCode;

public class UpdateExpertiseCustomCodeDto : AddExpertiseCustomCodeDto
{
    public int Id { get; set; }
}
