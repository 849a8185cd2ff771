/*
 * Assigns assistants to departments, deletes or toggles an assignment by id, lists an assistant's
 * departments and sets an assistant's default room in a department.
 */
using VelraNo.Application.DTOs.Requests.AssistantDepartment;
using VelraNo.Application.DTOs.Responses.AssistantDepartment;

namespace VelraNo.Application.Contracts.Services;

public interface IAssistantDepartmentService
{
    Task CreateAsync(UpdateAssistantDepartmentDto request);
    Task DeleteAsync(int id);
    Task ToggleActiveAsync(int id);

    Task<IEnumerable<GetAssistantDepartmentDto>> GetAsync(int assistantId);
    Task UpdateDefaultRoomIdAsync(int assistantId, int roomId, int departmentId);
}
