/*
 * Builds a report of doctor shares for services done by assistants within a date range. Matching
 * done services are loaded without change tracking and processed in parallel. For each one, the
 * code records its doctor, service code and name, then matches it against the request's priced
 * services and chair assistants. Qualifying (assistant, service code) pairs are collected into a
 * lock-guarded dictionary. The collected doctor ids, service codes and names, together with the
 * request's filters, are then passed to GetDoctorShareOfAssistantsFromPaidDoctorShareTable, whose
 * result is returned unchanged.
 */
using System.Collections.Concurrent;

using Microsoft.EntityFrameworkCore;

using VelraNo.Application.Contracts.Persistence.DoctorSalary;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.IRepositories;
using VelraNo.Services.Responses.PagedList;
using VelraNo.SharedKernel.Helpers;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    public async Task<GetDoctorShareAmountOfAssistantServiceGroupReportResponse> GetDoctorShareAmountOfAssistantsServicesGroupReport(
        GetDoctorShareAmountOfAssistantsServicesGroupReportParams request)
    {
        // Keyed by the entity reference, so each loaded row gets its own entry even if two rows
        // hold equal values.
        var doneServiceConcurrentDictionary =
            new ConcurrentDictionary<DoneService,
                (long? DoctorId, int? ServiceDoneCode, string ServiceName)>();

        // Keyed by assistant and service code. A duplicate pair reaching Add throws, and
        // Parallel.ForEach rethrows that inside an AggregateException.
        var allAssistantsWithServices =
            new Dictionary<
                (int AssistantId, int ServiceDoneCode),
                (long? DoctorId, int? ServiceDoneCode, string ServiceName)>();
        // Dictionary is not thread-safe, so every write from the parallel loop goes through this
        // lock.
        var allAssistantsWithServicesLock = new object();

        // Parallel.ForEach blocks until every item is done, so all work finishes before the unit
        // of work is disposed.
        using (var doneServiceUnitOfWork = _uowProvider.CreateUnitOfWork<IDoneServiceUnitOfWork>())
        {
            // Only the date parts are compared, so a row at any time on FromDate or ToDate is
            // included.
            var list =
                await doneServiceUnitOfWork.Repository
                    .AsNoTrackingQuery(false)
                    .Where(x =>
                        x.ServiceDoneTime.Value.Date >= request.FromDate.Date &&
                        x.ServiceDoneTime.Value.Date <= request.ToDate.Date &&
                        x.AssistantDoctorName != "0" && x.AssistantDoctorName != "خودکار از واحد مالی")
                    .ToListAsync();

            _ = Parallel.ForEach(list, (doneService) =>
            {
                // The entry is added empty and then overwritten, so it always ends as one of the
                // two tuples assigned below.
                doneServiceConcurrentDictionary.TryAdd(doneService, new());

                if (doneService.DoctorIds is null)
                {
                    // A null DoctorIds yields zeros and an empty name, which the filters before
                    // the final call drop.
                    doneServiceConcurrentDictionary[doneService] = (0, 0, "");
                }
                else
                {
                    doneServiceConcurrentDictionary[doneService] =
                        (doneService.DoctorIds[0], doneService.ServiceDoneCode, doneService.ServiceName);
                }

                // The after-discount share uses the staff discount. For a price of 100 and an
                // amount of 20, a Fixed discount gives 100 - 20 = 80, and any other type gives 100
                // - 100 * 20 / 100 = 80.
                var service = request.Services
                    .Where(s => s.ServiceName == doneService.ServiceName)
                    .Select(s => new GetDoctorShareOfAssistantServiceResponse
                    {
                        ServiceName = s.ServiceName,
                        ServiceRelatedToChangeSalaryTypeCode = s.ServiceCode,
                        TransferDurationDiscount = doneService.PermanentDiscountForStaff,
                        Price = s.Price,
                        ShareBeforeDiscountType = DiscountType.Fixed,
                        ShareBeforeDiscountAmount = s.Price,
                        ShareAfterDiscountType = doneService.PermanentDiscountForStaff.DiscountType,
                        ShareAfterDiscountAmount = doneService.PermanentDiscountForStaff.DiscountType == DiscountType.Fixed
                            ? s.Price - doneService.PermanentDiscountForStaff.Amount
                            : s.Price -
                              s.Price * doneService.PermanentDiscountForStaff.Amount / 100
                    }).ToList();

                // Rows with this service name skip the priced-service path, but can still be
                // recorded by the assistant 43 branch below.
                if (!doneService.ServiceName.Equals("تزریق مسکن مفاصل"))
                {
                    if (service.Count >= 1)
                    {
                        // When several request services share the name, only the first match is
                        // used.
                        var response = service.FirstOrDefault();
                        var assistant = request.ChairAssistants.FirstOrDefault(a =>
                            a.Id == doneService.AssistantDoctorId);

                        if (response != null && assistant != null)
                        {
                            response.AssistantId = Convert.ToInt32(doneService.AssistantDoctorId.Value);
                            // A single-word assistant name leaves the last name empty.
                            response.FirstName = doneService.AssistantDoctorName.Split(' ')[0];
                            response.LastName = doneService.AssistantDoctorName.Split(' ').ElementAtOrDefault(1) ?? "";
                            response.ChairName = assistant.ChairName;
                            response.ShareTobePaid = assistant.ShareTobePaid;
                            response.ServiceCode = assistant.ServiceCode;
                        }

                        // The pair is recorded even when no chair assistant matched. The stored
                        // value is the row's tuple, not the built response.
                        if (doneService.AssistantDoctorId.HasValue && response is not null)
                        {
                            lock (allAssistantsWithServicesLock)
                            {
                                allAssistantsWithServices.Add(
                                    new(Convert.ToInt32(doneService.AssistantDoctorId.Value),
                                        doneService.ServiceDoneCode),
                                doneServiceConcurrentDictionary[doneService]
                                );
                            }
                        }
                    }
                }

                // A null AssistantDoctorId does not match this pattern.
                if (doneService.AssistantDoctorId is 43)
                {
                    lock (allAssistantsWithServicesLock)
                    {
                        // Assistant 43 is recorded whether or not a priced service matched. If the
                        // pair was already added above, the existing entry is kept.
                        allAssistantsWithServices.TryAdd(
                            new(Convert.ToInt32(doneService.AssistantDoctorId.Value), doneService.ServiceDoneCode),
                            doneServiceConcurrentDictionary[doneService]);
                    }
                }
            });
        }

        // Zero doctor ids, zero service codes and blank names are filtered out of each list
        // separately. Because of this, the three lists can differ in length, and positions across
        // them need not refer to the same row. Duplicates are kept.
        var result = await this.GetDoctorShareOfAssistantsFromPaidDoctorShareTable(
            request.DoctorId,
            [.. allAssistantsWithServices.Values.Where(x => x.DoctorId != 0).Select(x => x.DoctorId ?? 0)],
            [.. allAssistantsWithServices.Values.Where(x => x.ServiceDoneCode != 0).Select(x => x.ServiceDoneCode ?? 0)],
            request.CimsUsers,
            [.. allAssistantsWithServices.Values.Where(x => !string.IsNullOrWhiteSpace(x.ServiceName)).Select(x => x.ServiceName)],
            request.PersonnelSalaryType,
            request.FromDate,
            request.ToDate);

        return result;
    }
}
