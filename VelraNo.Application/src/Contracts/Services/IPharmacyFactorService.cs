/*
 * Declares create, update, lookup by id, paged search and delete for pharmacy factors, plus
 * creating and deleting the accounting document for a factor by its id.
 */
using VelraNo.Application.DTOs.Requests.Pharmacy;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IPharmacyFactorService
{
    /// <summary>
    /// Returns a SaleFactor from the MaterialSale entities namespace.
    /// </summary>
    Task<SaleFactor> CreateAsync(CreatePharmacyFactorDto request);
    Task UpdateAsync(UpdatePharmacyFactorDto request);
    Task<GetPharmacyFactorByIdDto> GetByIdAsync(int id);
    Task<PagedList<GetPharmacyFactorDto>> GetAsync(GetPharmacyFactorsParams request);
    Task DeleteAsync(int factorId);
    Task CreateAccountDocumentAsync(int factorId);
    Task DeleteAccountDocumentAsync(int factorId);
    
}
