/*
 * Holds a department; TypeName is read-only and is recomputed from Type through GetDisplayName on
 * each read.
 */
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Departmetns;
public class GetDepartmentResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public DepartmentType Type { get; set; }
    public string TypeName => Type.GetDisplayName();
}
