/*
 * Carries a new department's required title of at most 200 characters and its type, 1..4, with the
 * BaseCenterDto members.
 */
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Departmetns;
public class AddDepartmentDto : BaseCenterDto
{
    [Required, MaxLength(200)]
    public string Title { get; set; }
    [Range(1, 4)]
    public DepartmentType Type { get; set; }
}
