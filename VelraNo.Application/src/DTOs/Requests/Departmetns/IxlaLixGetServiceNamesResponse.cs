/*
 * A positional record with init-only name, type and center Guid.
 */
namespace VelraNo.Application.DTOs.Requests.Departmetns;

public record IxlaLixGetServiceNamesResponse(string Name, string Type, Guid CenterId);
