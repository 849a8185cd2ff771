/*
 * Builds two reports for the current center: financial totals per department over a date range,
 * and a monthly salary summary for assistants, each with an Excel export. The department report
 * loads receptions with their in-range payments and aggregates them in memory. Its export runs the
 * same grouping as a database query passed to the document service. The salary summary collects
 * each assistant's eligible services by day, prices each day through a calculator, then adds one
 * summary row per assistant; its export reruns the summary and maps the rows.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.DTOs.Requests.AsssistantSalary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReportService : IReportService, IScopedDependency
    {
        public async Task<GetFinancialReportByDepartmentsResponse> GetFinancialReportByDepartmentsAsync(GetFinancialReportByDepartmentParams request)
        {
            // From and UpTo are read through .Value, so a missing bound throws. Taking .Date makes
            // both ends whole-day inclusive, so equal bounds select exactly one day.
            var from = request.From.Value.Date;
            var upTo = request.UpTo.Value.Date;
            var centerId = _centerService.GetCenterId();

            // Payments are filtered by their own PayDate, separately from the reception date. A
            // payment made outside the range on an in-range reception is not counted. AsSplitQuery
            // loads the payment and department includes in separate SQL queries, so they do not
            // multiply joined rows.
            var receptions = await _context
                .Receptions
                .FilterCenter(centerId)
                .Include(x => x.ReceptionPayments.Where(p => p.PayDate.Date >= from && p.PayDate.Date <= upTo))
                .Include(x => x.Department)
                .AsSplitQuery()
                .Where(x => x.ReceptionDate.Date >= from && x.ReceptionDate.Date <= upTo)
                .AsNoTracking()
                .ToListAsync();

            // There is one row per department; receptions without one are left out. A range with no
            // receptions returns an empty list.
            var groupedCount = receptions.Where(x => x.DepartmentId.HasValue).GroupBy(x => x.DepartmentId).ToList();
            var result = new GetFinancialReportByDepartmentsResponse
            {
                List = new(groupedCount.Count)
            };

            foreach (var item in groupedCount)
            {
                // Each group holds only receptions that share a DepartmentId, so the first
                // reception's department title names the whole row. Discount adds four discount
                // fields per reception, and a null supplementary share counts as zero.
                var entity = new GetFinancialReportByDepartmentsResponse.ListDetail
                {
                    DepartmentName = item.First().Department.Title,
                    Discount = item.Sum(x => x.DoctorDiscount + x.CenterDiscount + x.ServiceDiscount + x.InsuranceContractDiscount),
                    SupplementInsuranceAmount = item.Sum(x => x.SupplemetInuranceShareAmount.GetValueOrDefault()),
                    InsuranceAmount = item.Sum(x => x.InsuranceShare),
                    Received = item.SelectMany(x => x.ReceptionPayments).Sum(x => x.Amount)
                };

                result.List.Add(entity);
            }

            return result;
        }
        /// <summary>
        /// The grouping and sums match the in-memory report but stay an IQueryable. Because the
        /// query projects into a DTO, EF Core ignores the filtered payment Include, so the PayDate
        /// range is repeated inside Received to keep the totals equal.
        /// </summary>
        public async Task<MemoryStream> GetFinancialReportByDepartmentsExportToExcelAsync(GetFinancialReportByDepartmentParams request)
        {
            var from = request.From.Value.Date;
            var upTo = request.UpTo.Value.Date;
            var centerId = _centerService.GetCenterId();

            var exportQuery = _context
                .Receptions
                .FilterCenter(centerId)
                .Include(x => x.ReceptionPayments.Where(p => p.PayDate.Date >= from && p.PayDate.Date <= upTo))
                .Include(x => x.Department)
                .AsSplitQuery()
                .Where(x => x.ReceptionDate.Date >= from && x.ReceptionDate.Date <= upTo)
                .AsNoTracking()
                .Where(x => x.DepartmentId.HasValue)
                .GroupBy(x => x.DepartmentId)
                .Select(item => new GetFinancialReportByDepartmentsResponse.ListDetail
                {
                    DepartmentName = item.First().Department.Title,
                    Discount = item.Sum(x => x.DoctorDiscount + x.CenterDiscount + x.ServiceDiscount + x.InsuranceContractDiscount),
                    SupplementInsuranceAmount = item.Sum(x => x.SupplemetInuranceShareAmount ?? 0),
                    InsuranceAmount = item.Sum(x => x.InsuranceShare),
                    Received = item.SelectMany(x => x.ReceptionPayments).Where(p => p.PayDate.Date >= from && p.PayDate.Date <= upTo).Sum(x => x.Amount)
                });

            // The unmaterialized query goes to the document service, which produces the workbook
            // stream with the given sheet name and title.
            return await _documentService.ExportReportToExcelAsync<GetFinancialReportByDepartmentsResponse.ListDetail, GetFinancialReportByDepartmentsExportResponse>
             (exportQuery, new ExportToExcelBaseModel
             {
                 SheetName = "FinancialReportByDepartments",
                 Title = "گزارش درآمد بخش ها"
             }, 500);
        }

        public async Task<GetAssistantSalaryResponse> GetAssistantSalarySummaryAsync(GetAssistantSalarySummaryRequest request)
        {
            GetAssistantSalaryResponse result = new();
            var centerId = _centerService.GetCenterId();
            // The previous month wraps across the year. For M 1 and Y 5 this gives prevM 12 and
            // prevY 4, and for M 5 it gives prevM 4 in year 5.
            var prevY = request.M == 1 ? request.Y - 1 : request.Y;
            var prevM = request.M == 1 ? 12 : request.M - 1;

            // Each assistant is loaded with its admission's schedules for the requested month
            // only, and with salary records for the previous month only. The loop later reads
            // Admission.Schedules directly.
            var assistants = await _context
                                .Assistants.Include(x => x.Admission)
                                .Include(x => x.Admission.Schedules.Where(p => p.ScheduleYear == request.Y && p.ScheduleMonth == request.M))
                                .Include(x => x.AssistantSalaries.Where(p => p.Y == prevY && p.M == prevM))
                                .FilterCenter(centerId)
                                .AsNoTracking()
                                .ToListAsync();

            // Both the receptions and their services are limited to the requested Shamsi month.
            // Each service carries its doctor's admission schedules for that month, which the
            // shared-rule check uses to confirm the doctor was scheduled on the service's day.
            var receptions = await _context
                                .Receptions
                                .Include(x => x.ReceptionServices.Where(p => p.CreatedOnShamsi.Y == request.Y && p.CreatedOnShamsi.M == request.M)).ThenInclude(x => x.Doctor).ThenInclude(x => x.Admission).ThenInclude(x => x.Schedules.Where(p => p.ScheduleYear == request.Y && p.ScheduleMonth == request.M))
                                .Include(x => x.ReceptionServices.Where(p => p.CreatedOnShamsi.Y == request.Y && p.CreatedOnShamsi.M == request.M)).ThenInclude(x => x.Service)
                                .FilterCenter(centerId)
                                .AsNoTracking()
                                .AsSplitQuery()
                                .Where(x => (x.CreatedOnShamsi.Y == request.Y && x.CreatedOnShamsi.M == request.M))
                                .ToListAsync();


            // For each assistant, its per-day rows are added first and its summary row last.
            foreach (var assistant in assistants)
            {

                var assistantSchedules = assistant.Admission.Schedules;
                // The summary row holds the fixed pay prorated over a 30-day month. For
                // SalaryAmount 3000 and scheduled CurrentDayValue summing to 10, it is 3000 / 30 *
                // 10 = 1000. LastMonthSalary is the previous record's NextSalary, or null when
                // there is none.
                GetAssistantSalaryResponse.ListDetail detail = new()
                {
                    Name = $"{assistant.FirstName} {assistant.LastName}",
                    AssistantId = assistant.Id,
                    Id = Guid.NewGuid().ToString(),
                    LastMonthSalary = assistant.AssistantSalaries.FirstOrDefault(p => p.Y == prevY && p.M == prevM)?.NextSalary,
                    FixSalaryAmount = assistant.SalaryAmount / 30 * assistantSchedules.Sum(x => x.CurrentDayValue),
                };

                // Keys are the Shamsi day of month, and each list holds the priced services that
                // count for this assistant on that day.
                var servicesByDay = new Dictionary<int, List<SalaryCalculatorForAssistentDto>>();

                // Every reception of the month is scanned again for each assistant. Services
                // priced as WithoutPrice are skipped.
                foreach (var reception in receptions)
                {
                    foreach (var item in reception.ReceptionServices.Where(x => x.PriceSource != Domain.Enums.PriceSourceEnum.WithoutPrice))
                    {
                        // Under the shared rule, a service counts when it follows the Assistant
                        // role, was created on a day the doctor is scheduled, and the doctor
                        // shares the assistant's admission. The share is taken after the doctor
                        // discount: FinalPrice 1000, DoctorDiscount 200 and 10 percent give 80.
                        if (item.Service.FollowRole == Domain.Enums.FollowRoleEnum.Assistant
                        && item.Doctor.Admission.Schedules.FirstOrDefault(x => x.Day == item.CreatedOnShamsi.D) is not null
                        && assistant.AdmissionId == item.Doctor.AdmissionId
                        && assistant.AssistantRuleType == Domain.Enums.AssistantRuleTypeEnum.SharedWithDoctor)
                        {
                            var receptionForCalc = new SalaryCalculatorForAssistentDto
                            {
                                ServiceAmount = item.FinalPrice,
                                HasInsurance = reception.HasInsurance,
                                IsThirdParty = item.ServiceProvider == Domain.Enums.ServiceProviderEnum.ThirdPartyCenter,
                                SharePercentageAmount = ((item.FinalPrice - item.DoctorDiscount) * assistant.SalarySharePercentage) / 100,
                            };

                            var day = item.CreatedOnShamsi.D;

                            // This adds the service to that day's list, or starts the list on the
                            // day's first service.
                            if (servicesByDay.ContainsKey(day))
                            {
                                servicesByDay[day].Add(receptionForCalc);
                            }
                            else
                            {
                                servicesByDay.Add(day, new List<SalaryCalculatorForAssistentDto> { receptionForCalc });
                            }
                        }

                        // Under the separated rule, only Center-role services assigned to this
                        // assistant count, and the share uses the full price: 1000 at 10 percent
                        // gives 100. Each branch needs a different AssistantRuleType, so a service
                        // matches at most one of them.
                        if (assistant.AssistantRuleType == Domain.Enums.AssistantRuleTypeEnum.SeparatedFromDoctor
                             && item.Service.FollowRole == Domain.Enums.FollowRoleEnum.Center
                             && item.AssistantId == assistant.Id)
                        {
                            var receptionForCalc = new SalaryCalculatorForAssistentDto
                            {
                                ServiceAmount = item.FinalPrice,
                                HasInsurance = reception.HasInsurance,
                                IsThirdParty = item.ServiceProvider == Domain.Enums.ServiceProviderEnum.ThirdPartyCenter,
                                SharePercentageAmount = item.FinalPrice * assistant.SalarySharePercentage / 100,
                            };

                            var day = item.CreatedOnShamsi.D;

                            if (servicesByDay.ContainsKey(day))
                            {
                                servicesByDay[day].Add(receptionForCalc);
                            }
                            else
                            {
                                servicesByDay.Add(day, new List<SalaryCalculatorForAssistentDto> { receptionForCalc });
                            }
                        }
                    }
                }

                foreach (var item in servicesByDay)
                {
                    var day = item.Key;
                    // Work hours come from the assistant's own schedules for that day. A day with
                    // services but no schedule entry yields zero.
                    var workHours = assistantSchedules
                                        .Where(x => x.Day == day)
                                        .Sum(x => x.WorkHours) ?? 0;

                    // The calculator receives all of the day's services together with the hours,
                    // and its results fill the day row's amount and note fields.
                    var amount = AssistantSalaryCalculatorforShared.CalculateSalary(item.Value, workHours);

                    // Day rows leave FixSalaryAmount unset, so they add only ServiceAmount to the
                    // total. Each row counts as one day shift and one work day.
                    var dayDetail = new GetAssistantSalaryResponse.ListDetail
                    {
                        Id = Guid.NewGuid().ToString(),
                        Name = $"{assistant.FirstName} {assistant.LastName}",
                        AssistantId = assistant.Id,
                        ServiceAmount = amount.ResultAmount,
                        InsuranceAmount = amount.ContractAmount,
                        CashAmount = amount.CashAmount,
                        UnhandledCashAmount = amount.UnhandledCashAmount,
                        UnhandledInsuranceAmount = amount.UnhandledInsuranceAmount,
                        CalculationNote = amount.CalculationNote,
                        DailyShiftCounter = 1,
                        NightShiftCounter = 0,
                        WorkDayCounter = 1,
                        WorkHourCounter = workHours,
                        D = day
                    };

                    result.List.Add(dayDetail);
                }

                // The summary row has no ServiceAmount, so it adds only the fixed pay to the
                // total.
                result.List.Add(detail);
            }
            // Null amounts count as zero. A summary row of 1000 plus day rows of 80 and 100 add
            // 1180 to the total.
            result.TotalSalary = result.List.Sum(x => (x.FixSalaryAmount ?? 0) + (x.ServiceAmount ?? 0));
            // OrderBy is stable, so rows with equal names keep their insertion order and each
            // assistant's day rows stay ahead of its summary row.
            result.List = [.. result.List.OrderBy(p => p.Name)];
            return result;
        }

        /// <summary>
        /// The export recomputes the whole summary, then maps its rows to export rows, so the total
        /// salary is not included.
        /// </summary>
        public async Task<MemoryStream> GetAssistantSalarySummaryExportToExcelAsync(GetAssistantSalarySummaryRequest request)
        {
            var data = await GetAssistantSalarySummaryAsync(request);
            var items = _mapper.Map<List<GetAssistantSalaryExportResponse>>(data.List);
            var model = new ExportToExcelModel<GetAssistantSalaryExportResponse>
            {
                Items = items,
                SheetName = "AssistantSalarySummary",
                Title = "گزارش حقوق و دستمزد دستیاران",
            };
            return _documentService.ExportReportToExcel(model);
        }
    }
}
