/*
 * Role listing plus an Excel round trip: export yields a MemoryStream, and import takes no
 * argument.
 */
using VelraNo.Application.DTOs.Responses.Roles;
using VelraNo.Services.Responses;

namespace VelraNo.Application.Contracts.Services;

public interface IRoleService
{
    Task<IEnumerable<RoleResponse>> GetRoles();
    Task<MemoryStream> ExportFlatExcelAsync();
    Task ImportRolesFromExcel();
}
