/*
 * Replaces the text of the wise text entry with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.WiseText;

public class UpdateWiseTextDto
{
    public int Id { get; set; }
    public string Text { get; set; }
}
