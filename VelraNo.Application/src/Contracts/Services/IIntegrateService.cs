/*
 * Declares adding an employee through the integration path, returning an AddEmployeeResponse.
 */
using VelraNo.Application.DTOs.Requests.Integration;

namespace VelraNo.Application.Contracts.Services;

public interface IIntegrateService
{
	Task<AddEmployeeResponse> AddAutomationEmployeeAsync(AddIntegrationEmployeeDto addEmDTO);
}
