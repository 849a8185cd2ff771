/*
 * Declares create, update, delete and list operations for payment types. Creation returns the
 * entity.
 */
using VelraNo.Application.DTOs.Requests.PaymentType;
using VelraNo.Application.DTOs.Responses.PaymentType;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IPaymentTypeService
{
    Task<PaymentType> CreateAsync(CreatePaymentTypeDto request);

    Task UpdateAsync(UpdatePaymentTypeDto request);

    Task<IEnumerable<GetPaymentTypeResponse>> GetAsync();

    /// <summary>
    /// The select-list read takes a search query string.
    /// </summary>
    Task<IEnumerable<GetPaymentTypeSelectListResponse>> GetSelectListAsync(string searchQuery);

    Task DeleteAsync(int id);
    
}
