/*
 * Holds only the Id and Name of a custom lab work list.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.CustomLabWorkLists;
public class GetCustomLabWorkListResponseDto
{
    public int Id { get; set; }
    public string Name { get; set; }
}
