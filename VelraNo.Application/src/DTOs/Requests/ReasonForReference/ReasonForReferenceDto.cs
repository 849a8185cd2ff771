/*
 * An id and title pair for one reason for reference.
 */
namespace VelraNo.Application.DTOs.Requests.ReasonForReference;

public class ReasonForReferenceDto
{
    public int Id { get; set; }
    public string Title { get; set; }
}
