/*
 * Contract of two asynchronous yes/no checks on a supplementary insurance contract, both keyed by
 * its int id: whether it exists and whether its payment is unlimited.
 */
using VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;
using VelraNo.Application.DTOs.Responses.SupplementaryInsuranceContract;
using VelraNo.Application.DTOs.Responses.SupplementInsurance;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface ISupplementaryInsuranceContractService
{
    Task<bool> IsExist(int supplemetInuranceContractId);
    Task<bool> IsUnlimitedPayment(int supplementInsuranceContractId);
}
