/*
 * Declares medical test management. CreateAsync returns the MedicalTest entity, while GetByIdAsync
 * and the paged GetAsync both yield GetMedicalTestResponse.
 */
using VelraNo.Application.DTOs.Requests.MedicalTests;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IMedicalTestService
{
	Task<MedicalTest> CreateAsync(AddMedicalTestDto MedicalTestDto);
	Task UpdateAsync(UpdateMedicalTestDto MedicalTestDto);
	Task<GetMedicalTestResponse> GetByIdAsync(int id);
	Task<PagedList<GetMedicalTestResponse>> GetAsync(GetMedicalTestsParams getMedicalTests);
	Task DeleteAsync(int id);
}
