/*
 * Custom codes of a service detail: add returns the new id as an int, and listing is per service
 * detail id.
 */
using VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDetailCustomCodeService
{
    Task<int> AddAsync(AddServiceDetailCustomCodeDto request); 
    Task UpdateAsync(UpdateServiceDetailCustomCodeDto request); 
    Task DeleteAsync(int id); 
    Task<IEnumerable<GetServiceDetailCustomCodeDto>> GetAsync(int serviceDetailId); 
}
