/*
 * Adds a custom code to the expertise with this id.
 */
namespace VelraNo.Application.DTOs.Requests.ExpertiseCustomCode;

public class AddExpertiseCustomCodeDto
{
    public int ExpertiseId { get; set; }
    public string Code { get; set; }
}
