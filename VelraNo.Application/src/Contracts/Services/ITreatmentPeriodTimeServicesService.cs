/*
 * Contract with one lookup: a service's cost by id, returned as a nullable long so a cost may be
 * absent.
 */
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;

namespace VelraNo.Application.Contracts.Services;

public interface ITreatmentPeriodTimeServicesService
{
   Task<long?> GetServiceCostById(int treatmentPeriodServiceId);
}
