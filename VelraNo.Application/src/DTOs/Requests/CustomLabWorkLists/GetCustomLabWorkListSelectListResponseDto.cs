/*
 * Holds just the Id and Name of a custom lab work list.
 */
namespace VelraNo.Application.DTOs.Requests.CustomLabWorkLists;
public class GetCustomLabWorkListSelectListResponseDto
{
    public int Id { get; set; }
    public string Name { get; set; }
}
