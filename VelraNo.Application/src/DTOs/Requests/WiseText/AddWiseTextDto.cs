/*
 * Holds only the text of a new wise text entry.
 */
namespace VelraNo.Application.DTOs.Requests.WiseText;

public class AddWiseTextDto
{
    public string Text { get; set; }
}
