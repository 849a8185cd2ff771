/*
 * Adds an optional name filter to the BaseCenterDto members.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.Departmetns;
public class GetDepartmentsParams : BaseCenterDto
{
    public string? Name { get; set; }
}
