/*
 * Contract with one member, which adds a treatment period log from a DTO and returns the entity.
 */
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Application.DTOs.Requests.TreatmentPeriodLog;

namespace VelraNo.Application.Contracts.Services;

public interface ITreatmentPeriodLogService
{
    Task<TreatmentPeriodLog> AddAsync(AddTreatmentPeriodLogDto addTreatmentPeriodLogDto);
}
