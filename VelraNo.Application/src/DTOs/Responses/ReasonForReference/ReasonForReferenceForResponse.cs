/*
 * Carries a reason for reference with its custom id and how often it was used.
 */
namespace VelraNo.Application.DTOs.Responses.ReasonForReference;

public class ReasonForReferenceForResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public int? CustomId { get; set; }
    public int UsageCount { get; set; }
}
