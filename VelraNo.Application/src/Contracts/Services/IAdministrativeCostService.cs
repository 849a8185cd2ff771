/*
 * Manages administrative costs. Adding returns the created AdministrativeCost entity. Reads return
 * AdministrativeCostDto, either filtered by a GetAdministrativeCostDto or looked up by id.
 * Updating and deleting return nothing.
 */
using VelraNo.Application.DTOs.Requests.AdministrativeCost;
using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Application.Contracts.Services;

public interface IAdministrativeCostService
{
    Task<AdministrativeCost> AddAdministrativeCostAsync(AddAdministrativeCostDto addAdministrativeCostDto);
    Task UpdateAdministrativeCostAsync(EditAdministrativeCostDto editAdministrativeCostDto);
    Task<IEnumerable<AdministrativeCostDto>> GetAdministrativeCostsAsync(GetAdministrativeCostDto dto);
    Task<AdministrativeCostDto> GetAdministrativeCostByIdAsync(int id);
    Task DeleteAdministrativeCostAsync(int id);
}
