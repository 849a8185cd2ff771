/*
 * Adds, updates and deletes accounting financial years, and lists the years of the center given by
 * a BaseCenterDto. Deleting needs only the year's id.
 */
using VelraNo.Application.DTOs.Requests.AccountingFinancialYear;
using VelraNo.Application.DTOs.Responses.AccountingFinancialYear;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IAccountingFinancialYearService
{
    Task AddAsync(AddAccountingFinancialYearDto addAccountingFinancialYearDto);
    Task UpdateAsync(UpdateAccountingFinancialYearDto updateAccountingFinancialYearDto);
    Task DeleteAsync(int id);
    Task<IEnumerable<AccountingFinancialYearResponse>> GetAsync(BaseCenterDto baseCenterDto);
}
