/*
 * Builds the laboratory result report for one reception in the current center. It loads the
 * reception with its patient, doctors and those done services that have a numeric or text result
 * and are marked to show in the lab report. It refuses the report when the reception has a
 * positive balance and the center does not allow printing for debtors. It then groups the services
 * by their service-detail group and places each test in a differential, classified or unclassified
 * list, adding a trend of earlier numeric results where the service asks for one. The center info
 * read at the start scopes the reception query, the wallet match and every trend query.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using DNTPersianUtils.Core;
using HtmlAgilityPack;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Laboratory;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using System;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.DTOs.Requests.ReceptionResult;
using VelraNo.Application.DTOs.Requests.CenterSetting;

namespace VelraNo.Infrastructure.Services
{
    public partial class LaboratoryReportService : ILaboratoryReportService, IScopedDependency
    {
        /// <summary>
        /// Throws BadRequestException when no reception with this id exists in the current center,
        /// or when the debt rule blocks printing; otherwise returns the filled report with groups
        /// sorted by their order.
        /// </summary>
        public async Task<ReceptionResultForLabDto> GetReceptionResultForLabAsync(int receptionId)
        {
            // ClinicId and OfficeId from this value scope both the reception lookup and each trend
            // query further down.
            var centerInfo = _centerService.GetCenterId();

            var center = await _centerSettingService.GetCenterSettingAsync(centerInfo);

            // Every filtered Include of DoneServices repeats the same predicate, because EF Core
            // throws when one navigation is given different filters in one query. AsSplitQuery
            // sends the many include paths as separate SQL queries, so the joins do not multiply
            // rows. AsNoTracking means the loaded entities are not tracked for saving.
            var reception = await _context.Receptions
                .FilterCenter(centerInfo)
                .Include(x => x.Patient)
                .ThenInclude(x => x.User)
                .ThenInclude(x => x.Wallets)
                .Include(x => x.Doctor)
                .ThenInclude(x => x.User)
                .Include(x => x.ExternalDoctor)
                .Include(x => x.DoneServices.Where(s => (s.NumericResult != null || s.ResultText != null) && s.CenterServiceDetail.ServiceDetail.ShowInLabReport))
                .ThenInclude(x => x.CenterServiceDetail)
                .ThenInclude(x => x.ServiceDetail)
                .ThenInclude(x => x.ServiceDetailGroup)
                .ThenInclude(x => x.Classifications)
                .Include(x => x.DoneServices.Where(s => (s.NumericResult != null || s.ResultText != null) && s.CenterServiceDetail.ServiceDetail.ShowInLabReport))
                .ThenInclude(x => x.CenterServiceDetail)
                .ThenInclude(x => x.ServiceDetail)
                .ThenInclude(x => x.Unit)
                .Include(x => x.DoneServices.Where(s => (s.NumericResult != null || s.ResultText != null) && s.CenterServiceDetail.ServiceDetail.ShowInLabReport))
                .ThenInclude(x => x.CenterServiceDetail)
                .ThenInclude(x => x.ServiceDetail)
                .ThenInclude(x => x.Child)
                .Include(x => x.DoneServices.Where(s => (s.NumericResult != null || s.ResultText != null) && s.CenterServiceDetail.ServiceDetail.ShowInLabReport))
                .ThenInclude(x => x.CenterServiceDetail)
                .ThenInclude(x => x.ServiceDetail)
                .ThenInclude(x => x.LabNormalValues)
                .Include(x => x.DoneServices.Where(s => (s.NumericResult != null || s.ResultText != null) && s.CenterServiceDetail.ServiceDetail.ShowInLabReport))
                .ThenInclude(x => x.CenterServiceDetail)
                .ThenInclude(x => x.ServiceDetail)
                .ThenInclude(x => x.Child)
                .ThenInclude(x => x.LabNormalValues)
                .Include(x => x.DoneServices.Where(s => (s.NumericResult != null || s.ResultText != null) && s.CenterServiceDetail.ServiceDetail.ShowInLabReport))
                .ThenInclude(x => x.CenterServiceDetail)
                .ThenInclude(x => x.ServiceDetail)
                .ThenInclude(x => x.LabKit)
                .ThenInclude(x => x.LabNormalValues)
                .Include(x => x.DoneServices.Where(s => (s.NumericResult != null || s.ResultText != null) && s.CenterServiceDetail.ServiceDetail.ShowInLabReport))
                .ThenInclude(x => x.CenterServiceDetail)
                .ThenInclude(x => x.ServiceDetail)
                .ThenInclude(x => x.Child)
                .ThenInclude(x => x.LabKit)
                .ThenInclude(x => x.LabNormalValues)
                .AsNoTracking()
                .AsSplitQuery()
                .FirstOrDefaultAsync(x => x.Id == receptionId);

            // Null also results when the reception exists but FilterCenter excludes it as
            // belonging to another center.
            if (reception is null)
                throw new BadRequestException("اطلاعات پذیرش یافت نشد");

            var wallet = reception.Patient.User.Wallets.FirstOrDefault(x => x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId);

            // The debt check uses the reception's own balance, not the wallet; a positive balance
            // blocks the report unless the center's lab setting allows printing for debtors.
            if (reception.Balance > 0 && !center.Lab.AllowReportPrintingForDebtors)
                throw new BadRequestException("بیمار به مرکز بدهکار است");

            // A missing external doctor yields a name of a single space, a null CustomId becomes
            // 0, and PatientAge stays null when no birth date is stored.
            ReceptionResultForLabDto result = new()
            {
                Info = new()
                {
                    ExternalDoctorFullName = $"{reception.ExternalDoctor?.FirstName} {reception.ExternalDoctor?.LastName}",
                    PatientFullName = $"{reception.Patient.User.FirstName} {reception.Patient.User.LastName}",
                    DoctorFullName = $"{reception.Doctor.User.FirstName} {reception.Doctor.User.LastName}",
                    PatientGender = reception.Patient.User.Gender,
                    ReceptionCustomId = reception.CustomId ?? 0,
                    ReceptionBalance = reception.Balance,
                    PatientAge = reception.Patient.User.BirthDate?.GetAge(),
                    ReceptionDate = reception.ReceptionDate
                }
            };

            // The key pairs the group id with the group name, so services without a group fall
            // into their own grouping with a null name. For example, two services in a group named
            // Hematology and one with no group give two groupings.
            var group = reception.DoneServices.GroupBy(x => new { x.CenterServiceDetail.ServiceDetail.GroupId, x.CenterServiceDetail.ServiceDetail.ServiceDetailGroup?.Name }).ToList();

            // Holds one entry per service, including duplicates and nulls. It is searched below to
            // reach the group entity whose Classifications were loaded.
            var myGroups = reception.DoneServices.Select(x => x.CenterServiceDetail.ServiceDetail.ServiceDetailGroup).ToList();


            foreach (var item in group)
            {
                // Looks up the group entity among the loaded services; services with no group
                // yield no entity and are treated as a group without classifications.
                var serviceGroup = myGroups.FirstOrDefault(x => x != null && x.Id == item.Key.GroupId);

                // False when the group entity is missing or has no classifications; this decides
                // where non-differential tests are placed.
                var hasClassification = serviceGroup?.Classifications.Any() ?? false;

                // A null group id becomes 0, and the order comes from the first service's group,
                // defaulting to 1. Each classification uses its own id as its order and starts
                // with an empty Tests list that is filled in the loop below.
                var testGroup = new ReceptionResultForLabDto.TestGroup
                {
                    Id = item.Key?.GroupId ?? 0,
                    Name = item.Key?.Name,
                    Order = item?.FirstOrDefault()?.CenterServiceDetail?.ServiceDetail?.ServiceDetailGroup?.Order ?? 1,
                    Classifications = serviceGroup?.Classifications.Select(x => new ReceptionResultForLabDto.ClassificationTest
                    {
                        Id = x.Classification.Id,
                        Name = x.Classification.Name,
                        Order = x.Classification.Id,
                        Tests = []
                    }).ToList() ?? []
                };

                foreach (var test in item)
                {
                    // True when this service detail has child entries. Such a test is shown as a
                    // parent row with only its name, without result, range or unit.
                    var hasParent = test.CenterServiceDetail.ServiceDetail.Child.Any();

                    // G29 prints up to 29 significant digits in general format, so 12.50 prints as
                    // 12.5. A parent row gets PrintOrder -999, which puts it ahead of ordinary
                    // tests after the sort on PrintOrder further down.
                    ReceptionResultForLabDto.Test test2 = hasParent == false ? new()
                    {
                        Name = test.CenterServiceDetail.ServiceDetail.GetName(),
                        Result = test.NumericResult is null ? test.ResultText : test.NumericResult.Value.ToString("G29"),
                        NormalRange = test.CenterServiceDetail.ServiceDetail.GetNormalRangeText(test.Reception.Patient.User),
                        Unit = test.CenterServiceDetail.ServiceDetail.Unit?.Name,
                        OutOfRange = test.IsResultOutOfRange(),
                        IsParent = hasParent,
                        PrintOrder = test.CenterServiceDetail.ServiceDetail.PrintOrder

                    } : new()
                    {
                        Name = test.CenterServiceDetail.ServiceDetail.GetName(),
                        IsParent = hasParent,
                        PrintOrder = -999,
                    };
                    // History for the trend is read per test, one database round trip each, and
                    // covers this patient in the same clinic and office, in laboratory
                    // departments, with numeric results only, oldest first. It includes the
                    // current reception.
                    if (test.CenterServiceDetail.ServiceDetail.HasTrendChart)
                    {
                        // The trend object is created even when the history query returns nothing,
                        // and the bounds then keep their default values.
                        test2.Trend = new ReceptionResultForLabDto.TestTrend();
                        var values = await _context.DoneServices.Where(x => x.CenterServiceDetail.ServiceDetailId == test.CenterServiceDetail.ServiceDetailId &&
                                                                       x.Reception.ClinicId == centerInfo.ClinicId &&
                                                                       x.Reception.OfficeId == centerInfo.OfficeId &&
                                                                       x.Reception.PatientId == reception.PatientId &&
                                                                      x.Reception.Department.Type == DepartmentType.Laboratory &&
                                                                       x.NumericResult != null)
                                                             .OrderBy(x => x.Reception.ReceptionDate)
                                                             .Select(x => new ReceptionResultForLabDto.TestTrendData
                                                             {
                                                                 Date = x.Reception.ReceptionDate,
                                                                 NumericResult = x.NumericResult,
                                                                 ResultText = x.ResultText
                                                             })
                                                             .ToListAsync();

                        if (values.Any())
                        {
                            if (values.All(x => x.NumericResult is not null))
                            {
                                // For example, history values of 4.2 on the first date and 5.1 on
                                // a later date give MinValue 4.2, MaxValue 5.1, MinDate the first
                                // date and MaxDate the later one.
                                test2.Trend.MaxValue = values.Max(x => x.NumericResult.Value);
                                test2.Trend.MinValue = values.Min(x => x.NumericResult.Value);
                                test2.Trend.MinDate = values.Min(x => x.Date);
                                test2.Trend.MaxDate = values.Max(x => x.Date);
                            }
                        }

                        // Data is set even when it is empty, so a trend-enabled test always
                        // carries a list.
                        test2.Trend.Data = values;
                    }
                    if (test.CenterServiceDetail.ServiceDetail.IsDifferential)
                    {
                        // Differential tests bypass the classification rules and are not sorted
                        // here, so they keep the order of the grouping.
                        testGroup.DifferentialTests.Add(test2);
                    }
                    else
                    {
                        // When the group has classifications, a test with no classification id, or
                        // one naming a classification not in this group, is added to the
                        // unclassified list.
                        if (hasClassification == false)
                        {
                            testGroup.Tests.Add(test2);
                        }
                        else
                        {
                            if (test.CenterServiceDetail.ServiceDetail.ClassificationId != null)
                            {
                                // Find returns null when the group has no classification with this
                                // id. The check below then routes the test to the unclassified
                                // list, so each test lands in exactly one list.
                                var myClass = testGroup.Classifications.Find(c => c.Id == test.CenterServiceDetail.ServiceDetail.ClassificationId);

                                myClass?.Tests.Add(test2);
                            }

                            if (test.CenterServiceDetail.ServiceDetail.ClassificationId == null ||
                                !testGroup.Classifications.Any(c => c.Id == test.CenterServiceDetail.ServiceDetail.ClassificationId))
                                testGroup.Tests.Add(test2);

                        }
                    }
                }

                // Only the unclassified list is sorted; classification lists keep the order in
                // which tests were added.
                testGroup.Tests = testGroup.Tests.OrderBy(x => x.PrintOrder).ToList();


                result.Groups.Add(testGroup);
            }


            // OrderBy is stable, so groups with equal Order keep the order in which their first
            // service appeared.
            result.Groups = result.Groups.OrderBy(x => x.Order).ToList();


            return result;
        }
    }
}
