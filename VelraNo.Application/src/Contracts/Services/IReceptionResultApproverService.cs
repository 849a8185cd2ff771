/*
 * Declares creating, listing and deleting reception result approvers. Creation returns the entity.
 */
using VelraNo.Application.DTOs.Requests.ReceptionResultApprover;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IReceptionResultApproverService
{
    Task<ReceptionResultApprover> CreateAsync(CreateReceptionResultApproverDto request);
    Task<IEnumerable<GetReceptionResultApproverDto>> GetAsync();
    Task DeleteAsync(int id);
}
