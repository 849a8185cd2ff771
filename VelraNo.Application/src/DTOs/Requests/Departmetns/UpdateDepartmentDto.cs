/*
 * Carries a department's Id with its new required title of at most 200 characters and type 1..4.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Departmetns;
public class UpdateDepartmentDto
{
    public int Id { get; set; }
    [Required, MaxLength(200)]
    public string Title { get; set; }
    [Range(1, 4)]
    public DepartmentType Type { get; set; }
}
