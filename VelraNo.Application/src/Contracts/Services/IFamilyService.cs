/*
 * Family contract: update members from a DTO, remove one member by id or a family by parentId, and
 * read by parentId.
 */
using VelraNo.Application.DTOs.Requests.Family;
using VelraNo.Application.DTOs.Responses.Family;

namespace VelraNo.Application.Contracts.Services;

public interface IFamilyService
{
    Task UpdateFamiliesAsync(UpdateFamilyMemberDto updateFamilyMember);
    Task RemoveFamilyMemeberAsync(int id);
    Task RemoveFamilyAsync(int parentId);
    Task<GetFamilyResponse> GetFamilyAsync(int parentId);
}
