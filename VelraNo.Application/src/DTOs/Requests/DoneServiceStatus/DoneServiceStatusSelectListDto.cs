/*
 * One choice in a status select list: its id, name and display color.
 */
namespace VelraNo.Application.DTOs.Requests.DoneServiceStatus;

public class DoneServiceStatusSelectListDto
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Color { get; set; }
}
