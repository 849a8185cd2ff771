/*
 * Salamat drug repository contract; the listing is an IQueryable, so callers can filter or page it
 * before it runs.
 */
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IDrugRepoService
{
    Task<int> AddSalamatDrugAsync(SalamatDrugRepoDto salamatDrugDto);
    IQueryable<SalamatDrugsRepository> GetSalamatDrugs();
    Task RemoveSalamatDrugAsync(int id);
}
