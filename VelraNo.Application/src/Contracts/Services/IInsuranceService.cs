/*
 * Declares insurance lookups by name with an optional id filter, a name-to-id resolution and an
 * existence check by id.
 */
using VelraNo.Application.DTOs.Responses;

namespace VelraNo.Application.Contracts.Services;

public interface IInsuranceService
{
	Task<IEnumerable<GetInsuranceListResponse>> GetInsurancesAsync(string name, int? id = null);
	Task<IEnumerable<GetInsuranceListResponse>> GetSelectListAsync(string name, int? id = null);
	Task<int> GetIdByName(string name);
	Task<bool> IsInsuranceExists(int insuranceId);
}
