/*
 * Stores and reads per-assistant service payment shares that are still in the period state,
 * working through the injected unit of work. Insertion turns each request item into an assistant
 * record paired with a new center-service record and saves them in one call. Reading runs a detail
 * query and a main query, then fills each response's financial fields from the detail rows by
 * matching service detail id. Afterwards, costs of rows under two named insurances are divided by
 * the patient-pay count of a fixed branch key. Deletion removes the assistant's period rows by id.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Domain;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantCenterServiceService(IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor) : IAssistantCenterServiceService, IScopedDependency
{
    /// <summary>
    /// Returns false for a null request; otherwise true only when the number reported by
    /// SaveAllChangesAsync equals the number of items in the request.
    /// </summary>
    public async Task<bool> InsertPeriodAssistantCenterServices(AddAssistantCenterServiceDto addAssistantCenterServiceDto)
    {
        if (addAssistantCenterServiceDto == null)
            return false;

        // The address is an empty string when there is no HTTP context, and null when the
        // connection has no remote address.
        var ipAddress = httpContextAccessor.HttpContext == null ? string.Empty : httpContextAccessor.HttpContext.Connection.RemoteIpAddress?.ToString();

        // Every item is mapped and queued for insertion, and the saving is left to the single
        // SaveAllChangesAsync call that follows.
        await Task.WhenAll(addAssistantCenterServiceDto.AssistantCenterServices.Select(async item => {
            // Each entity starts in the period state and carries its own new center-service record
            // with status Payed and a print count of zero; both timestamps are set from UtcNow.
            var entity = new AssistantCenterService
            {
                ServiceDetailId = item.ServiceDetailId,
                AssistantId = item.AssistantId,
                AssistantFinancialAmount = item.AssistantFinancialAmount,
                AssistantFinancialPercent = item.AssistantFinancialPercent,
                HolidayAssistantFinancialPercent = item.HolidayAssistantFinancialPercent,
                MorningAssistantFinancialAmount = item.MorningAssistantFinancialAmount,
                MorningAssistantFinancialPercent = item.MorningAssistantFinancialPercent,
                EveningAssistantFinancialAmount = item.EveningAssistantFinancialAmount,
                EveningAssistantFinancialPercent = item.EveningAssistantFinancialPercent,
                NightAssistantFinancialAmount = item.NightAssistantFinancialAmount,
                NightAssistantFinancialPercent = item.NightAssistantFinancialPercent,
                DateTime = DateTimeOffset.UtcNow,
                AssistantFinancialState = FinancialState.Period,
                CenterService = new CenterServiceDetail
                {
                    ServiceDetailId = item.ServiceDetailId,
                    AssistantCenterServices = null,
                    DateTarafein = DateTimeOffset.UtcNow,
                    UsernameTarafein = item.UserFullName,
                    InsuranceFundsId = item.InsuranceFundsId,
                    ServiceCost = item.ServiceCost,
                    Status = Status.Payed,
                    IpAddress = ipAddress,
                    PrintCount = 0,
                }
            };

            await unitOfWork.AssistantCenterServices.AddAsync(entity);
        }));

        return await unitOfWork.SaveAllChangesAsync() == addAssistantCenterServiceDto.AssistantCenterServices.Count;
    }

    /// <summary>
    /// Returns default (null) only for a null request; any other request gets a result object, even
    /// when no rows match.
    /// </summary>
    public async Task<ac<GetAssistantCenterServiceResponse>?> GetAssistantCenterServices(GetAssistantCenterServiceRequest getAssistantCenterServiceRequest)
    {
        if (getAssistantCenterServiceRequest == null)
            return default;

        var query = unitOfWork.AssistantCenterServices.TableAsNoTracking;
        // With neither assistant ids nor contract ids given, the query stays unfiltered, so the
        // projection below reads every assistant center service row.
        if (getAssistantCenterServiceRequest.AssistantIds?.Count > 0 || getAssistantCenterServiceRequest.ContractIds?.Count > 0)
        {
            query = query
                .Include(p => p.CenterService)
                .ThenInclude(p => p.Patient)
                .ThenInclude(p => p.Nation)
                .Include(p => p.CenterService)
                .ThenInclude(p => p.ServiceDetail)
                .Include(p => p.Assistant).Where(p => p.AssistantFinancialState == FinancialState.Period &&
                    (getAssistantCenterServiceRequest.AssistantIds.Contains(p.AssistantId) || getAssistantCenterServiceRequest.ContractIds.Contains(p.CenterService.ContractNumber)));
        }
// This detail list is only used for lookup by ServiceDetailId in the mapping below; where several
// rows share an id, the first one wins.
var assistantCenterServiceDetails = await query.Select(p => new
        {
            p.Id,
            p.ServiceDetailId,
            p.AssistantFinancialAmount,
            p.AssistantFinancialPercent,
            p.HolidayAssistantFinancialAmount,
            p.HolidayAssistantFinancialPercent,
            p.MorningAssistantFinancialPercent,
            p.MorningAssistantFinancialAmount,
            p.EveningAssistantFinancialPercent,
            p.EveningAssistantFinancialAmount,
            p.NightAssistantFinancialPercent,
            p.NightAssistantFinancialAmount,
            p.CalculationBasisPercent,
        }).ToListAsync();

        // The main list filters on the request's single AssistantId and is loaded before mapping,
        // so the mapping runs in memory and may use FirstOrDefault and null propagation.
        var assistantCenterServices = (await unitOfWork.AssistantCenterServices.TableAsNoTracking.Where(p => p.AssistantId == getAssistantCenterServiceRequest.AssistantId)
            .Include(p => p.ServiceDetail)
            .Include(p => p.CenterService)
            .ThenInclude(p => p.ServiceDetail)
            .ThenInclude(p => p.ServiceDetailCustomIds)
            .Include(p => p.CenterService)
            .ThenInclude(p => p.InsuranceFunds)
            .ThenInclude(p => p.Insurance)
            .Where(p => p.AssistantFinancialState == FinancialState.Period)
            .ToListAsync())
            .Select(p => p.CenterService)
            .Select(x => new GetAssistantCenterServiceResponse
            {
                ServiceName = x.ServiceDetail.Title,
                ServiceDetailNationalCode = x.ServiceDetail.NationalCode,

                Id = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.Id ?? 0,

                AssistantFinancialAmount = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.AssistantFinancialAmount ?? 0,
                AssistantFinancialPercent = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.AssistantFinancialPercent ?? 0,
                CenterFinancialPercent = (100 - assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.AssistantFinancialPercent) ?? 0,

                HolidayAssistantFinancialPercent = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.HolidayAssistantFinancialPercent ?? 0,
                MorningAssistantFinancialPercent = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.MorningAssistantFinancialPercent ?? 0,
                MorningAssistantFinancialAmount = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.MorningAssistantFinancialAmount ?? 0,

                EveningAssistantFinancialPercent = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.EveningAssistantFinancialPercent ?? 0,
                EveningAssistantFinancialAmount = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.EveningAssistantFinancialAmount ?? 0,

                NightAssistantFinancialPercent = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.NightAssistantFinancialPercent ?? 0,
                NightAssistantFinancialAmount = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.NightAssistantFinancialAmount ?? 0,

                CalculationBasisPercent = assistantCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.CalculationBasisPercent ?? 0,

                ServiceDetailId = x.ServiceDetailId,
                ServiceDetailCustomId = x.ServiceDetail?.ServiceDetailCustomIds?.FirstOrDefault()?.CustomId,
                ServiceDetailCustomName = x.ServiceDetail?.ServiceDetailCustomIds?.FirstOrDefault()?.CustomName,
                InsuranceId = x.InsuranceFunds?.InsuranceId,
                ServiceCost = x.ServiceCost,
                InsuranceName = x.InsuranceFunds?.Insurance?.Name,
                CenterServiceId = x.Id,
                DateTarafein = x.DateTarafein,
            })
            .ToList();

        // Stopping here also keeps the FirstOrDefault in the next query from running on an empty
        // list.
        if (assistantCenterServices.Count == 0)
            return new ac<GetAssistantCenterServiceResponse>();

        // Counts patient-pay detail rows per BranchId, taking only those whose center service date
        // equals the date of the first response.
        var allPatientPays = await unitOfWork.CenterServicePatientPaysDetails.TableAsNoTracking
            .Where(p => p.CenterService.DateTarafein == assistantCenterServices.FirstOrDefault().DateTarafein)
            .GroupBy(p => p.BranchId)
            .Select(p => new { p.Key, Count = p.Count() }).ToListAsync();

        // The count persists across iterations; it stays 0 while no group with key 24 exists.
        var tLockCount = 0;
        foreach (var item in assistantCenterServices.Where(p => p.InsuranceName == Constants.InsuranceNameTLock))
        {
            // The list always includes the current item, so its count is at least 1 and a zero
            // count can never pass the equality check below; that keeps the division from dividing
            // by zero.
            var tLockAssistantCenterServiceList = assistantCenterServices.Where(p => p.ServiceDetailId == item.ServiceDetailId && p.InsuranceName == Constants.InsuranceNameTLock);
            var entity = allPatientPays.FirstOrDefault(p => p.Key == 24);
            if (entity != null)
                tLockCount = entity.Count;
            // Example: with three rows for one service detail under this insurance and a branch
            // count of 3, each row's cost of 900 becomes 300, and the row is marked visible.
            if (tLockAssistantCenterServiceList.Count() == tLockCount)
            {
                item.ServiceCost /= tLockCount;
                item.IsVisible = true;
            }
        }

        // Same as the block above, but for the other named insurance and the group whose key is
        // 23.
        var ozviCount = 0;
        foreach (var item in assistantCenterServices.Where(p => p.InsuranceName == Constants.InsuranceNameOzvi))
        {
            var assistantCenterServiceList = assistantCenterServices.Where(p => p.ServiceDetailId == item.ServiceDetailId && p.InsuranceName == Constants.InsuranceNameOzvi);
            var entity = allPatientPays.FirstOrDefault(p => p.Key == 23);
            if (entity != null)
                ozviCount = entity.Count;
            // Rows whose matching count differs from the branch count keep their full cost and are
            // not marked visible.
            if (assistantCenterServiceList.Count() == ozviCount)
            {
                item.ServiceCost /= ozviCount;
                item.IsVisible = true;
            }
        }

        return assistantCenterServices;
    }

    /// <summary>
    /// Returns false for id 0; otherwise returns true even when no period rows are found for the
    /// assistant.
    /// </summary>
    public async Task<bool> DeleteAssistantCenterServices(int assistantId)
    {
        if (assistantId == 0)
            return false;

        // The rows are read without tracking and only their ids are passed on, so removal works
        // from the id list alone.
        var assistantCenterServices = await unitOfWork.AssistantCenterServices.TableAsNoTracking
            .Where(p => p.AssistantId == assistantId && p.AssistantFinancialState == FinancialState.Period)
            .ToListAsync();

        // This method calls no SaveAllChangesAsync itself, unlike the insert path, which saves
        // within its own call.
        await unitOfWork.AssistantCenterServices.RemoveRangeAsync(assistantCenterServices.Select(p => p.Id));

        return true;
    }
}
