/*
 * Builds a per-service report of a doctor's share of services done in receptions that had an
 * assistant, limited to the current office and clinic. It loads the doctor's share settings for
 * each assistant and service, and narrows the done services with the request's optional filters.
 * The rows are then pulled into memory and grouped by service and assistant, so each assistant's
 * setting can be applied. Those groups are merged again by service, so each service appears once
 * with its count, cost, discount and doctor amount added up.
 */
using System.Linq.Expressions;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.License;
using VelraNo.Persistence;
using VelraNo.Services.Dto.Requests;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;
public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    public async Task<GetDoctorShareAmountOfAssistantServiceGroupReportResponse> GetDoctorShareOfAssistantServicesGroupAsync(
        GetDoctorShareAmountOfAssistantsServicesGroupReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        BaseCenterDto centerInfo = _centerService.GetCenterId();

        var doctorSettings = await GetDoctorShareOfAssistantServicesSettingAsync((int)request.DoctorId, request.AssistantId);
        // Anonymous-type keys compare by value, so the lookup in the loop finds a setting by
        // matching assistant and service ids. ToDictionary throws if the settings hold the same
        // assistant and service pair twice.
        var settingsDict = doctorSettings.ToDictionary(
            x => new { x.AssistantId, x.ServiceDetailId },
            x => new { x.FixedAmount, x.Percentage, x.ServiceName }
        );

        // Both includes on CenterServiceDetail are needed because the grouping and the service
        // title are read in memory after the query has run.
        var query = _context.DoneServices
            .Include(x => x.CenterServiceDetail).ThenInclude(x => x.ServiceDetail)
            .Include(x => x.Reception).ThenInclude(x => x.Doctor).ThenInclude(x => x.User)
            .Include(x => x.Reception.Insurance)
            .Where(x => x.Reception.AssistantId != null &&
                        x.Reception.DoctorId == request.DoctorId &&
                        x.Reception.OfficeId == centerInfo.OfficeId &&
                        x.Reception.ClinicId == centerInfo.ClinicId)
            .AsNoTracking()
            .AsSplitQuery();

        if (request.AssistantId.HasValue)
            query = query.Where(x => x.Reception.AssistantId == request.AssistantId);

        if (request.From.HasValue)
        {
            if (!request.FromTime.HasValue)
            {
                // With no time given, only calendar dates are compared, so every reception on the
                // From day is kept.
                query = query.Where(x => x.Reception.ReceptionDate.Date >= request.From.Value.Date);

            }
            else
            {
                var from = request.From.Value;
                var fromTime = request.FromTime.Value;

                // Seconds are dropped on both sides, so the bound has minute precision. With
                // FromTime 08:30, a reception at 08:30:45 is rebuilt as 08:30:00 and is kept.
                DateTime fromDateTime = new DateTime(from.Year, from.Month, from.Day, fromTime.Hours, fromTime.Minutes, 0);
                query = query.Where(x => EF.Functions.DateTime2FromParts(
                    x.Reception.ReceptionDate.Date.Year,
                    x.Reception.ReceptionDate.Month,
                    x.Reception.ReceptionDate.Day,
                    x.Reception.ReceptionDate.Hour,
                    x.Reception.ReceptionDate.Minute,
                    0, 0, 0) >= fromDateTime);
            }
        }
        if (request.UpTo.HasValue)
        {

            if (!request.UpToTime.HasValue)
            {
                query = query.Where(x => x.Reception.ReceptionDate.Date <= request.UpTo.Value.Date);
            }
            else
            {
                var upTo = request.UpTo.Value;
                var upToTime = request.UpToTime.Value;

                DateTime upToDateTime = new DateTime(upTo.Year, upTo.Month, upTo.Day, upToTime.Hours, upToTime.Minutes, 0);
                // The upper bound is inclusive at minute precision. With UpToTime 17:00, a
                // reception at 17:00:59 is kept, but one at 17:01 is not.
                query = query.Where(x => EF.Functions.DateTime2FromParts(
                    x.Reception.ReceptionDate.Date.Year,
                    x.Reception.ReceptionDate.Month,
                    x.Reception.ReceptionDate.Day,
                    x.Reception.ReceptionDate.Hour,
                    x.Reception.ReceptionDate.Minute,
                    0, 0, 0) <= upToDateTime);
            }
        }
        // When IsDelete is not given, deleted and non-deleted receptions are both counted.
        if (request.IsDelete.HasValue)
            query = query.Where(x => x.Reception.IsDelete == request.IsDelete);

        if (request.RoomId.HasValue)
            query = query.Where(x => x.Reception.RoomId == request.RoomId);

        if (request.DepartmentId.HasValue)
            query = query.Where(x => x.Reception.DepartmentId == request.DepartmentId);


        // The share is worked out in memory rather than in SQL, after this call.
        var detailedResult = await query.ToListAsync();
        // AssistantId.Value cannot throw here, because the query keeps only receptions that have
        // an assistant.
        var assistantGroups = detailedResult
            .GroupBy(x => new { x.CenterServiceDetail.ServiceDetailId, AssistantId = x.Reception.AssistantId.Value })
            .ToList();

        var detailedResultList = new List<GetDoctorShareAmountOfAssistantServiceGroupReportDetyailResponse>();

        foreach (var g in assistantGroups)
        {
            settingsDict.TryGetValue(new { g.Key.AssistantId, g.Key.ServiceDetailId }, out var setting);

            var info = new GetDoctorShareAmountOfAssistantServiceGroupReportDetyailResponse
            {
                ServiceDetailId = g.Key.ServiceDetailId,
                ServiceName = g.First().CenterServiceDetail.ServiceDetail.Title,

                Count = g.Sum(x => x.Count),
                ServiceCost = g.Sum(x => x.ServiceCost),
                Discount = g.Sum(x => x.Discount),
            };

            // A null amount marks a service and assistant pair that has no setting. A configured
            // share of zero gets 0 instead.
            if (setting == null)
            {
                info.DoctorAmount = null;
            }
            else
            {
                var percentage = setting.Percentage;
                var fixedAmount = setting.FixedAmount;
                long share = 0;

                // Percentage wins over a fixed amount, and integer division truncates the result.
                // For example, a summed ServiceCost of 12345 at 10 gives 123450 / 100 = 1234. A
                // fixed amount is multiplied by the summed Count. If neither is set, the share
                // stays 0.
                if (percentage.HasValue)
                    share = (info.ServiceCost * percentage.Value) / 100;
                else if (fixedAmount.HasValue)
                    share = fixedAmount.Value * info.Count;

                info.DoctorAmount = share;
            }

            detailedResultList.Add(info);
        }

        // Sum over the nullable amounts skips nulls, so a service whose groups all lack a setting
        // ends with 0, not null. ServiceName is taken from the first group of the service.
        var result = detailedResultList
            .GroupBy(x => x.ServiceDetailId)
            .Select(g => new GetDoctorShareAmountOfAssistantServiceGroupReportDetyailResponse
            {
                ServiceDetailId = g.Key,
                ServiceName = g.First().ServiceName,
                Count = g.Sum(x => x.Count),
                ServiceCost = g.Sum(x => x.ServiceCost),
                Discount = g.Sum(x => x.Discount),
                DoctorAmount = g.Sum(x => x.DoctorAmount),
            })
            .ToList();

        return new GetDoctorShareAmountOfAssistantServiceGroupReportResponse
        {
            List = result
        };
    }

}
