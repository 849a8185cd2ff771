/*
 * Builds yearly dynamic reports for one report setting: a row of column values for each month,
 * totals for each child column and, in the doctor and center variants, a block of monthly rows for
 * each user. Each builder calls CreateReport when no stored DynamicReport exists for the setting
 * and year. It then loads the DynamicReportSetting, turns its head columns into headers and walks
 * the months of the year, stopping at the current month when the requested year is the current
 * one. Every cell comes from a CalculateHeaderValue overload. The overload loads DoneService
 * records for a date range from the insurance, custom-center or reservation service, chosen by the
 * head column type, filters them, and reduces them to one long chosen by the child column type.
 * LoadReceptionServices holds the reservation-service load and filters shared by the month
 * overloads. Rows and each totals block call the same month-and-column computation again.
 */
using DocumentFormat.OpenXml.Office2010.Excel;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Domain.Entities.Service;
using VelraNo.Persistence.Contexts;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace VelraNo.Infrastructure.Services
{
    public partial class DynamicReportService: IDynamicReportService, IScopedDependency
    {
        /// <summary>
        /// Builds the report for the whole center rather than per user. The steps run in a fixed
        /// order: ensure the report exists, read the setting, fill MonthsData, fill YearTotals with
        /// one cell per child column, fill MonthTotals the same way, reshape MonthTotals using
        /// YearTotals, and then append monthly row sums to YearTotals. The reshaping reads
        /// YearTotals by index, so it has to run before the row sums are appended.
        /// </summary>
        public async Task<DynamicReportResponse> CreateTableReport(int settingId, int year, VelraNo.Services.Dto.Requests.BaseCenterDto centerInfo)
        {
            // The lookup is synchronous and matches on both setting id and year. CreateReport is
            // awaited only when no row matches, so a setting that has already been reported for
            // this year skips it.
            DynamicReport dynamicReport = _dbContext.DynamicReports.FirstOrDefault(x => x.DynamicReportSettingId == settingId && x.Year == year);
            if (dynamicReport == null)
                await CreateReport(settingId, year, centerInfo);
            // The setting is read after CreateReport. CreateReport can therefore run even for a
            // setting id that is then found missing.
            DynamicReportSetting settings = await _dbContext.DynamicReportSettings.FirstOrDefaultAsync(s => s.Id == settingId);

            // A missing setting stops the build here with BadRequestException, before any service
            // data is loaded.
            if (settings == null)
                throw new BadRequestException("تنظیمات گزارش پیدا نشد");


            // Headers are ordered by PriorityNumber. Doctor and Bimeh head columns get fixed
            // labels, and every other type shows its CustomName. The month rows below walk
            // settings.Settings in its own list order, so header order and column order match only
            // when that list follows the same priority.
            DynamicReportResponse result = new()
            {
                SettingId = settingId,
                Title = settings.Title,
                Year = year,
                settings = await _dbContext.DynamicReportSettingDataHeadTypes.Where(s => s.DynamicReportSettingId == settingId)
                       .OrderBy(x => x.PriorityNumber)
                               .Select(s => new
                               {
                                   Name =
                                       s.DynamicReportHeadColumn.ColumnType == DynamicReportHeadColumnType.Doctor ? "پزشک" :
                                       s.DynamicReportHeadColumn.ColumnType == DynamicReportHeadColumnType.Bimeh ? "بیمه" :
                                       s.CustomName,
                                   Type = s.DynamicReportHeadColumn.ColumnType,
                               })
                            .Select(s => new DynamicReportHeaderResponse { Name = s.Name, Type = s.Type })
                            .ToListAsync(),
                MonthsData = new List<DynamicReportMonthRow>(),
                YearTotals = new List<DynamicReportTotalCell>(),
                MonthTotals=new List<List<DynamicReportTotalCell>>()
            };
            // Year and month are read from the Now of a PersianDateTime built for the first day of
            // the requested year. They are used only to decide how many months to include.
            var persianDateTime = new PersianDateTime(year, 1, 1).Now;
            var currentYear = persianDateTime.Year;
            var currentMonth = persianDateTime.Month;

            // Example: if Now falls in month 4 of the requested year, limitMonth is 4. For any
            // other year, past or future, all 12 months are taken.
            var limitMonth = currentYear == year
                ? currentMonth
                : 12;

            // Take keeps the first limitMonth entries, or fewer if the helper returns fewer. It is
            // deferred, so months is enumerated again by every foreach over it below.
            var months = PersianMonthHelper.GetMonthListWithBoundaries(year)
                .Take(limitMonth);


            // One DynamicReportMonthRow per month. Its Values hold one entry per head column, in
            // the list order of settings.Settings.
            foreach (var month in months)
            {
                var row = new DynamicReportMonthRow
                {
                    Month = month.Title,
                    Values = new List<long>()
                };
                // Each head column gives one cell. The cell is the sum of all of that column's
                // child values for the month.
                for (int i = 0; i < settings.Settings.Count; i++)
                {
                    long value = 0;

                    var column = settings.Settings[i];

                    // محاسبه مقدار هر ستون
                    
                    foreach (var childColumn in column.ChildColumns.OrderBy(x=>x.PriorityNumber))
                    {
                        // With five arguments this call binds to the overload that has no optional
                        // list parameter, because C# prefers the candidate that needs no default
                        // arguments. Example: children worth 100 and 40 put 140 into this column's
                        // cell.
                        value += await CalculateHeaderValue(
                            column,
                            childColumn,
                            settingId,
                            month,
                            centerInfo
                        );
                    }

                    // Added after all children are summed, so row.Values.Count equals
                    // settings.Settings.Count.
                    row.Values.Add(value);

                }
                result.MonthsData.Add(row);

            }
            // YearTotals first receives one cell per child column, ordered by head column and then
            // by child list position; PriorityNumber is not used here. Each cell's Values hold
            // that child's value for each month.
            for (int j = 0; j< settings.Settings.Count; j++)
            {
                List<DynamicReportTotalCell> yearTotalCels = new List<DynamicReportTotalCell>();
                // Children are walked by index in stored order, unlike the month rows above, which
                // order them by PriorityNumber.
                for (int i = 0; i < settings.Settings[j].ChildColumns.Count; i++)
                {
                    var dynamicReportSettingDataHeadType = new DynamicReportTotalCell();
                    dynamicReportSettingDataHeadType.Values = new List<long>();                    
                    long value = 0;

                    var column = settings.Settings[j];

                    var childColumn = column.ChildColumns[i];


                    // The cell title is the child column's name taken from its
                    // DynamicReportChildColumn navigation.
                    dynamicReportSettingDataHeadType.Title = childColumn.DynamicReportChildColumn.Name;
                    List<long> list = new List<long>();
                    // محاسبه مقدار هر ستون

                    foreach (var month in months)
                    {
                        // Example: over three months a child worth 10, 0 and 5 gives a cell with
                        // Values [10, 0, 5], and list ends up holding the same numbers.
                        long vv = await CalculateHeaderValue(
                               column,
                               childColumn,
                               settingId,
                               month,
                               centerInfo
                           );
                        list.Add(vv);
                        dynamicReportSettingDataHeadType.Values.Add(vv);
                    }

                    // A PersianDateTime argument selects the yearly overload, which queries the
                    // year's full range. list is passed as its valueLength, which the LastMoney
                    // arm sums: [10, 0, 5] gives 15.
                    value += await CalculateHeaderValue(
                            column,
                            childColumn,
                            settingId,
                            new PersianDateTime(year, 1, 1),
                            centerInfo,
                            list
                        );
                    yearTotalCels.Add(dynamicReportSettingDataHeadType);
                    

                }
                // Inserting at Count appends, so the cells of later head columns follow those of
                // earlier ones.
                result.YearTotals.InsertRange(result.YearTotals.Count, yearTotalCels);
            }
            // MonthTotals is built by the same per-child, per-month loop as YearTotals. Each
            // child's cell is wrapped in its own single-item list, so entry m here lines up with
            // cell m of YearTotals.
            for (int j = 0; j < settings.Settings.Count; j++)
            {
                // Collects one single-cell list per child of head column j.
                List<List<DynamicReportTotalCell>> yearTotalCelss = [];
                for (int i = 0; i < settings.Settings[j].ChildColumns.Count; i++)
                {


                    var dynamicReportSettingDataHeadType = new DynamicReportTotalCell();
                    dynamicReportSettingDataHeadType.Values = new List<long>();
                    // A fresh list for each child, which is why every MonthTotals entry holds
                    // exactly one cell at this point.
                    List<DynamicReportTotalCell> yearTotalCels = [];
                    
                    long value = 0;
                    
                    var column = settings.Settings[j];

                    var childColumn = column.ChildColumns[i];


                    dynamicReportSettingDataHeadType.Title = childColumn.DynamicReportChildColumn.Name;
                    List<long> list = new List<long>();


                    // محاسبه مقدار هر ستون

                    foreach (var month in months)
                    {
                        long vv = await CalculateHeaderValue(
                               column,
                               childColumn,
                               settingId,
                               month,
                               centerInfo
                           );
                        
                        list.Add(vv);
                        dynamicReportSettingDataHeadType.Values.Add(vv);
                       
                    }
                    value += await CalculateHeaderValue(
                            column,
                            childColumn,
                            settingId,
                            new PersianDateTime(year, 1, 1),
                            centerInfo,
                            list
                        );
                    yearTotalCels.Add(dynamicReportSettingDataHeadType);

                    // Added once per child inside the loop, so yearTotalCelss ends with as many
                    // entries as the head column has children.
                    yearTotalCelss.Add(yearTotalCels);


                }
                // Appended in head-column order, matching the order of the YearTotals cells built
                // above.
                result.MonthTotals.InsertRange(result.MonthTotals.Count, yearTotalCelss);

            }

            // Rebuilds MonthTotals one level deeper. Entry m keeps what it held and adds a cell
            // copying YearTotals[m].Values. Both came from identical monthly loops over the same
            // child, so the copied values equal the existing ones.
            List<List<List<DynamicReportTotalCell>>> memberTotals = new List<List<List<DynamicReportTotalCell>>>();
            for (int m = 0; m < result.MonthTotals.Count; m++)
            {
                var list = new List<List<DynamicReportTotalCell>>();
                for (int l = 0; l < result.MonthTotals[m].Count; l++)
                {
                    list.Add(new List<DynamicReportTotalCell>());
                    list[l].AddRange(result.MonthTotals[m][l]);
                    var dd = new DynamicReportTotalCell();
                    dd.Values = new List<long>();
                    // YearTotals[m] still refers to the child cell at position m, because the
                    // monthly row sums are appended only after this loop.
                    dd.Values.InsertRange(dd.Values.Count, result.YearTotals[m].Values);
                    dd.Title = result.MonthTotals[m][l].Title;
                    list[l].Add(dd);
                }
                memberTotals.Add(list);
            }
            // Replaces the flat MonthTotals with the nested structure built above.
            result.MonthTotals = memberTotals;
            // Adds one YearTotals cell per month row, titled with the month. Its single value is
            // the row total across all head columns: a row of [10, 20, 5] gives 35.
            foreach(var row in result.MonthsData)
            {
                var dd = new DynamicReportTotalCell();
                dd.Values = new List<long>();
                dd.Values.Add(row.Values.Sum());
                dd.Title = row.Month;
                result.YearTotals.Add(dd);
            }
            return result;
        }
        /// <summary>
        /// Month overload with an optional list. It is reached only by calls that pass a sixth
        /// argument; five-argument calls bind to the overload without the list. Bimeh and Custom
        /// head columns load data from their services for the month's StartDate and EndDate.
        /// LastMoney returns the sum of list.
        /// </summary>
        async Task<long> CalculateHeaderValue(
     DynamicReportSettingDataHeadType parentColumn,
     DynamicReportSettingDataChildType leaf,
     int settingId,
     JalaliMonthModel month,
     BaseCenterDto centerInfo, List<long> list = null)
        {
            IEnumerable<DoneService> serviceResult = null;
            // The continuation assigns serviceResult, and awaiting it guarantees the assignment
            // has happened before the switch reads the value. If the service task faults, x.Result
            // throws inside the continuation and the await rethrows it.
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.Bimeh)
                _ = await _InsuranceService.ServiceResultOfInsurance(
                       settingId, month.StartDate, month.EndDate, centerInfo,
                       VisitTimeStatus.ReservationTime
                   ).ContinueWith(x => serviceResult = x.Result);
            else if (parentColumn.ColumnType == DynamicReportHeadColumnType.Custom)
                _ = await _CustomCenterService.GetDataNecessaryForFilterReceptionCustomCenter(
                        settingId, month.StartDate, month.EndDate,
                        VisitTimeStatus.ReservationTime, centerInfo, null
                    ).ContinueWith(x => serviceResult = ((IEnumerable<DoneService>)x.Result).AsEnumerable());
            else if (parentColumn.ColumnType == DynamicReportHeadColumnType.Doctor)
            {
                // shiftTime holds the From and UpTo of the first ShiftTimes row. It is null when
                // the table is empty.
                var shiftTime = await _dbContext.ShiftTimes.Select(x => new { x.From, x.UpTo }).FirstOrDefaultAsync();

                serviceResult = serviceResult.Where(x => x.PaymentDoneDate != null || (x.ReceptionId != null && x.PaymentMethod != null && x.PaymentMethod != PaymentMethod.UnPayed && x.ManualSubmitReceptionDate != null))
                    .Where(x => {
                    var time = TimeSpan.Parse(x.VisitEnterTime);
                    return !(time >= shiftTime.From && time <= shiftTime.UpTo);
                    });
            }
            
         
            // The child column type picks the reduction. Types without an arm here return 0.
            // LastMoney ignores serviceResult and sums list, so a null list makes Enumerable.Sum
            // throw ArgumentNullException.
            return leaf.ColumnType switch
            {
                DynamicReportChildColumnType.InsuranceShare =>
                    serviceResult.Where(x=>x.IsSupplement==false).Sum(x => x.InsuranceShareAmount),

                DynamicReportChildColumnType.DifferenceInTariffDiscount =>
                    serviceResult.Sum(x => x.CenterDiscount + x.ServiceDiscount + x.Discount + x.InsuranceContractDiscount + x.SupplementInsuranceContractDiscount),

                DynamicReportChildColumnType.TariffInsuranceShare =>
                    serviceResult.Sum(x => x.InsuranceShareAmount),

                DynamicReportChildColumnType.TariffDeductibles =>
                    serviceResult.Sum(x => x.SupplementInsuranceShareAmount),

                DynamicReportChildColumnType.CashInPersonal =>
                    serviceResult.SelectMany(x => x.ReceptionPayments).Sum(x => x.Amount),

                DynamicReportChildColumnType.UnpaidByPatient =>
                    serviceResult.Where(x => x.PaymentMethod == PaymentMethod.UnPayed && x.IsSupplement!=true).Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.RequestedServiceQuantity =>
                    serviceResult.Count(),

                DynamicReportChildColumnType.RequestedServiceTariff =>
                    serviceResult.Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.DoctorHonorarium =>
                    serviceResult.SelectMany(x => x.DoneServiceUsers).Sum(x => x.UserShareAmount ?? 0),
                DynamicReportChildColumnType.DoctorCashInsurance =>
                   serviceResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.DoctorCashSupplementInsurance =>
                   serviceResult.Sum(x => x.SupplementInsuranceShareAmount),
                DynamicReportChildColumnType.PreInsuranceAmount =>
                   serviceResult.Sum(x => x.InsuranceShareAmount + x.SupplementInsuranceShareAmount + (x.PrePaymentInsuranceCoverage??0)),
                DynamicReportChildColumnType.LastMoney =>
                   list.Sum(x=>x),
                _ => 0
            };
        }
        // تابع محاسبه مقدار یک ستون
        async Task<long> CalculateHeaderValue(
     DynamicReportSettingDataHeadType parentColumn,
     DynamicReportSettingDataChildType leaf,
     int doctorId,
     IEnumerable<DoneService> serviceResult)
        {

            // Overload that works on a sequence it is given and loads nothing itself except shift
            // times. Each head type adds one deferred Where: Doctor narrows to doctorId's rows,
            // InsuranceCenter and SectionHall keep rows whose id is set.
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.Doctor)
                serviceResult = serviceResult.Where(x => x.UserId == doctorId);
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.InsuranceCenter)
                serviceResult = serviceResult.Where(x => x.InsuranceCenterId != null);
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.SectionHall)
                serviceResult = serviceResult.Where(x => x.SectionHallId != null);
            // FreeDay keeps services whose VisitEnterTime falls inside the shift window, with both
            // ends included. Example: with From 08:00 and UpTo 14:00, a visit at "14:00" is kept.
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.FreeDay)
            {
                var shiftTime = await _dbContext.ShiftTimes.Select(x => new { x.From, x.UpTo }).FirstOrDefaultAsync();
                // The Where is deferred, so TimeSpan.Parse runs while the switch enumerates. An
                // unparsable time throws FormatException at that point, and a null time throws
                // ArgumentNullException.
                serviceResult = serviceResult.Where(x => TimeSpan.Parse(x.VisitEnterTime) >= shiftTime.From && TimeSpan.Parse(x.VisitEnterTime) <= shiftTime.UpTo);
;
            }
            // IsSupplement == false keeps only rows marked false. The UnpaidByPatient arm applies
            // no IsSupplement check, so supplement rows count toward it here.
            return leaf.ColumnType switch
            {
                DynamicReportChildColumnType.InsuranceShare =>
                    serviceResult.Where(x => x.IsSupplement == false).Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.Count => serviceResult.Count(),

                DynamicReportChildColumnType.DifferenceInTariffDiscount =>
                    serviceResult.Sum(x => x.CenterDiscount + x.ServiceDiscount + x.Discount + x.InsuranceContractDiscount + x.SupplementInsuranceContractDiscount),

                DynamicReportChildColumnType.TariffInsuranceShare =>
                    serviceResult.Sum(x => x.InsuranceShareAmount),

                DynamicReportChildColumnType.TariffDeductibles =>
                    serviceResult.Sum(x => x.SupplementInsuranceShareAmount),

                DynamicReportChildColumnType.CashInPersonal =>
                    serviceResult.SelectMany(x => x.ReceptionPayments).Sum(x => x.Amount),

                DynamicReportChildColumnType.UnpaidByPatient =>
                    serviceResult.Where(x => x.PaymentMethod == PaymentMethod.UnPayed).Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.RequestedServiceQuantity =>
                    serviceResult.Count(),

                DynamicReportChildColumnType.RequestedServiceTariff =>
                    serviceResult.Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.DoctorHonorarium =>
                    serviceResult.SelectMany(x => x.DoneServiceUsers).Sum(x => x.UserShareAmount ?? 0),
                DynamicReportChildColumnType.DoctorCashInsurance =>
                   serviceResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.DoctorCashSupplementInsurance =>
                   serviceResult.Sum(x => x.SupplementInsuranceShareAmount),
                DynamicReportChildColumnType.PreInsuranceAmount =>
                   serviceResult.Sum(x => x.InsuranceShareAmount + x.SupplementInsuranceShareAmount + (x.PrePaymentInsuranceCoverage??0)),

                _ => 0
            };

            
        }

        
        /// <summary>
        /// Without an access modifier this member is private to the class. It builds the same
        /// sections as CreateTableReport and adds one block of monthly rows for each doctor. The
        /// shared MonthsData holds every doctor's rows one after another, while YearTotals and
        /// MonthTotals are computed over all services, not per doctor.
        /// </summary>
        async Task<DynamicReportResponse> CreateDoctorReport(int settingId, int year, BaseCenterDto centerInfo)
        {
            // ایجاد گزارش دکتری
            // این روش برای محاسبه گزارش دکتری استفاده می‌شود
            DynamicReport dynamicReport = _dbContext.DynamicReports.FirstOrDefault(x => x.DynamicReportSettingId == settingId && x.Year == year);
            // As in the center-wide report, CreateReport runs only when no stored report exists
            // for this setting and year.
            if (dynamicReport == null)
                await CreateReport(settingId, year, centerInfo);
            DynamicReportSetting settings = await _dbContext.DynamicReportSettings.FirstOrDefaultAsync(s => s.Id == settingId);

            if (settings == null)
                throw new BadRequestException("تنظیمات گزارش پیدا نشد");


            // Unlike the other builders, the headers here also give fixed labels to the
            // InsuranceCenter, SectionHall and FreeDay head types.
            DynamicReportResponse result = new()
            {
                SettingId = settingId,
                Title = settings.Title,
                Year = year,
                settings = await _dbContext.DynamicReportSettingDataHeadTypes.Where(x => x.DynamicReportSettingId == settingId)
                       .OrderBy(x => x.PriorityNumber)
                               .Select(s => new
                               {
                                   s.Id,
                                   Name =
                                       s.DynamicReportHeadColumn.ColumnType == DynamicReportHeadColumnType.Doctor ? "پزشک" :
                                       s.DynamicReportHeadColumn.ColumnType == DynamicReportHeadColumnType.Bimeh ? "بیمه" :
                                       s.DynamicReportHeadColumn.ColumnType == DynamicReportHeadColumnType.InsuranceCenter ? "مرکز بیمه" :
                                       s.DynamicReportHeadColumn.ColumnType == DynamicReportHeadColumnType.SectionHall ? "بخش سالن" :
                                       s.DynamicReportHeadColumn.ColumnType == DynamicReportHeadColumnType.FreeDay ? "روز های نوبهکاری" :
                                       s.CustomName,
                                   s.DynamicReportHeadColumn.ColumnType
                               })
                            .Select(s => new DynamicReportHeaderResponse { Name = s.Name, Type = s.ColumnType })
                            .ToListAsync(),
                MonthsData = new List<DynamicReportMonthRow>(),
                YearTotals = new List<DynamicReportTotalCell>(),
                MonthTotals = new List<List<DynamicReportTotalCell>>()
            };
            var persianDateTime = new PersianDateTime(year, 1, 1).Now;
            var currentYear = persianDateTime.Year;
            var currentMonth = persianDateTime.Month;
            var limitMonth = currentYear == year
                ? currentMonth
                : 12;
            // The same month limit as CreateTableReport: months up to the current one for the
            // current year, otherwise twelve.
            var months = PersianMonthHelper.GetMonthListWithBoundaries(year)
                .Take(limitMonth);
            // Keeps doctors with IsCenterShift set whose own CrossCenterAccess is false. This
            // filter runs in memory on whatever GetToDoctors returns.
            var doctors = (await _reservationService.GetToDoctors()).Where(x=>x.IsCenterShift &&! x.CrossCenterAccess);
            // A caller with CrossCenterAccess sees only doctors of its own CenterId. Otherwise
            // every doctor that passed the filter above is kept.
            if (centerInfo.CrossCenterAccess)
                doctors = doctors.Where(x => x.CenterId == centerInfo.CenterId);
            // Every doctor gets one row per month, and every row gets one cell per head column.
            // Example: 2 doctors over 3 months add 6 rows to MonthsData.
            foreach (var doctor in doctors)
            {
                // A per-doctor list, so the doctor's rows can be appended to MonthsData and also
                // kept in that doctor's collection entry.
                var monthsData = new List<DynamicReportMonthRow>();
                foreach (var month in months)
                {
                    var row = new DynamicReportMonthRow
                    {
                        Month = month.Title,
                        Values = new List<long>()
                    };

                        for (int j = 0; j < settings.Settings.Count; j++)
                        {
                            long value = 0;

                            var column = settings.Settings[j];

                            // محاسبه مقدار هر ستون

                            foreach (var childColumn in column.ChildColumns.OrderBy(x => x.PriorityNumber))
                            {
                                // The doctor id narrows the services to that doctor's rows.
                                value += await CalculateHeaderValue(
                                    column,
                                    childColumn,
                                    doctor.Id,
                                    settingId,
                                    month,
                                    centerInfo
                                );
                            }

                            row.Values.Add(value);

                        }
                        // Rows are added in month order, so the doctor's block lists months in the
                        // order of months.
                        monthsData.Add(row);

                    
                }
                // Appending at Count keeps doctors in the order they were enumerated.
                result.MonthsData.InsertRange(result.MonthsData.Count, monthsData);
                // The same monthsData list is shared with MonthsData's copy of the rows until
                // collections is rebuilt at the end.
                result.collections.Add(
                    new DynamicReportCollection { MonthsData = monthsData, DoctorName = doctor.Name });
            }
            // These totals call the five-argument month overload, which has no doctor filter, so
            // they cover all matching services for the month.
            for (int j = 0; j < settings.Settings.Count; j++)
            {
                List<DynamicReportTotalCell> yearTotalCels = new List<DynamicReportTotalCell>();
                for (int i = 0; i < settings.Settings[j].ChildColumns.Count; i++)
                {
                    var dynamicReportSettingDataHeadType = new DynamicReportTotalCell();
                    dynamicReportSettingDataHeadType.Values = new List<long>();

                    long value = 0;

                    var column = settings.Settings[j];

                    var childColumn = column.ChildColumns[i];


                    dynamicReportSettingDataHeadType.Title = childColumn.DynamicReportChildColumn.Name;
                    List<long> list = new List<long>();
                    // محاسبه مقدار هر ستون

                    foreach (var month in months)
                    {
                        long vv = await CalculateHeaderValue(
                               column,
                               childColumn,
                               settingId,
                               month,
                               centerInfo
                           );
                        list.Add(vv);
                        dynamicReportSettingDataHeadType.Values.Add(vv);
                    }

                    value += await CalculateHeaderValue(
                            column,
                            childColumn,
                            settingId,
                            new PersianDateTime(year, 1, 1),
                            centerInfo,
                            list
                        );
                    yearTotalCels.Add(dynamicReportSettingDataHeadType);


                }
                result.YearTotals.InsertRange(result.YearTotals.Count, yearTotalCels);
            }
            // Same per-child MonthTotals construction as the center-wide report: one single-cell
            // list per child, in head-column order.
            for (int j = 0; j < settings.Settings.Count; j++)
            {
                List<List<DynamicReportTotalCell>> yearTotalCelss = [];
                for (int i = 0; i < settings.Settings[j].ChildColumns.Count; i++)
                {


                    var dynamicReportSettingDataHeadType = new DynamicReportTotalCell();
                    dynamicReportSettingDataHeadType.Values = new List<long>();
                    List<DynamicReportTotalCell> yearTotalCels = [];

                    long value = 0;

                    var column = settings.Settings[j];

                    var childColumn = column.ChildColumns[i];


                    dynamicReportSettingDataHeadType.Title = childColumn.DynamicReportChildColumn.Name;
                    List<long> list = new List<long>();


                    // محاسبه مقدار هر ستون

                    foreach (var month in months)
                    {
                        long vv = await CalculateHeaderValue(
                               column,
                               childColumn,
                               settingId,
                               month,
                               centerInfo
                           );

                        list.Add(vv);
                        dynamicReportSettingDataHeadType.Values.Add(vv);

                    }
                    value += await CalculateHeaderValue(
                            column,
                            childColumn,
                            settingId,
                            new PersianDateTime(year, 1, 1),
                            centerInfo,
                            list
                        );
                    yearTotalCels.Add(dynamicReportSettingDataHeadType);

                    yearTotalCelss.Add(yearTotalCels);


                }
                result.MonthTotals.InsertRange(result.MonthTotals.Count, yearTotalCelss);

            }

            // Must run before the row sums are appended to YearTotals, so that index m still picks
            // the child cell that matches MonthTotals entry m.
            List<List<List<DynamicReportTotalCell>>> memberTotals = new List<List<List<DynamicReportTotalCell>>>();
            for (int m = 0; m < result.MonthTotals.Count; m++)
            {
                var list = new List<List<DynamicReportTotalCell>>();
                for (int l = 0; l < result.MonthTotals[m].Count; l++)
                {
                    list.Add(new List<DynamicReportTotalCell>());
                    list[l].AddRange(result.MonthTotals[m][l]);
                    var dd = new DynamicReportTotalCell();
                    dd.Values = new List<long>();
                    dd.Values.InsertRange(dd.Values.Count, result.YearTotals[m].Values);
                    dd.Title = result.MonthTotals[m][l].Title;
                    list[l].Add(dd);
                }
                memberTotals.Add(list);
            }
            result.MonthTotals = memberTotals;
            // Adds one cell per doctor-month row. With 2 doctors and 3 months YearTotals gains 6
            // cells, each holding one row total and titled with the month.
            foreach (var row in result.MonthsData)
            {
                var dd = new DynamicReportTotalCell();
                dd.Values = new List<long>();
                dd.Values.Add(row.Values.Sum());
                dd.Title = row.Month;
                result.YearTotals.Add(dd);
            }
            // Reshapes each doctor's rows. A row whose Values are [a, b] becomes two cells titled
            // with the row's month, the first holding [a] and the second [b].
            List<DynamicReportCollection> dynamicReportCollections = new List<DynamicReportCollection>();
            for (int j = 0; j < result.collections.Count; j++)
            {
                List<List<DynamicReportTotalCell>> list = new List<List<DynamicReportTotalCell>>();
                // Walks the doctor's rows in the order they were added, so the outer list follows
                // months.
                for (int m = 0; m < result.collections[j].MonthsData.Count; m++)
                {
                    var d = new List<DynamicReportTotalCell>();
                    var this1 = result.collections[j].MonthsData[m];
                    for (int l = 0; l < this1.Values.Count; l++)
                    {
                        // Each cell holds exactly one value, and all cells from the same row share
                        // the month as their title.
                        d.Add(new DynamicReportTotalCell { Values = [this1.Values[l]], Title = this1.Month });
                    }
                    list.Add(d);
                }
                dynamicReportCollections.Add(new DynamicReportCollection
                {
                    DoctorName = result.collections[j].DoctorName,
                    MonthsData = list
                });
            }
            // Replaces the collections built during the doctor loop with the reshaped ones; the
            // doctor names carry over.
            result.collections = dynamicReportCollections;
            return result;
        }
        /// <summary>
        /// Private builder that follows the doctor report's structure. It fills collections with a
        /// block for each user and computes YearTotals and MonthTotals over all services. The
        /// per-user rows go only into collections, not into MonthsData.
        /// </summary>
        async Task<DynamicReportResponse> CreateCenterReport(int settingId, int year, BaseCenterDto centerInfo)
        {
            DynamicReport dynamicReport = _dbContext.DynamicReports.FirstOrDefault(x => x.DynamicReportSettingId == settingId && x.Year == year);
            if (dynamicReport == null)
                await CreateReport(settingId, year, centerInfo);
            DynamicReportSetting settings = await _dbContext.DynamicReportSettings.FirstOrDefaultAsync(s => s.Id == settingId);

            if (settings == null)
                throw new BadRequestException("تنظیمات گزارش پیدا نشد");


            DynamicReportResponse result = new()
            {
                SettingId = settingId,
                Title = settings.Title,
                Year = year,
                settings = await _dbContext.DynamicReportSettingDataHeadTypes.Where(s => s.DynamicReportSettingId == settingId)
                       .OrderBy(x => x.PriorityNumber)
                               .Select(s => new
                               {
                                   Name =
                                       s.DynamicReportHeadColumn.ColumnType == DynamicReportHeadColumnType.Doctor ? "پزشک" :
                                       s.DynamicReportHeadColumn.ColumnType == DynamicReportHeadColumnType.Bimeh ? "بیمه" :
                                       s.CustomName,
                                   Type = s.DynamicReportHeadColumn.ColumnType,
                               })
                            .Select(s => new DynamicReportHeaderResponse { Name = s.Name, Type = s.Type })
                            .ToListAsync(),
                MonthsData = new List<DynamicReportMonthRow>(),
                YearTotals = new List<DynamicReportTotalCell>(),
                MonthTotals = new List<List<DynamicReportTotalCell>>()
            };
            var persianDateTime = new PersianDateTime(year, 1, 1).Now;
            var currentYear = persianDateTime.Year;
            var currentMonth = persianDateTime.Month;

            var limitMonth = currentYear == year
                ? currentMonth
                : 12;

            var months = PersianMonthHelper.GetMonthListWithBoundaries(year)
                .Take(limitMonth);
            // Queries Users whose own CrossCenterAccess is false. When the caller has
            // CrossCenterAccess, only users in the caller's CenterId are kept; otherwise the
            // center condition is skipped and every such user is included.
            var doctors = await _dbContext.Users.Where(x=>!x.CrossCenterAccess && (centerInfo.CrossCenterAccess && centerInfo.CenterId == x.CenterId || !centerInfo.CrossCenterAccess)).ToListAsync();

            // Each user's cells come from the doctor overload, which narrows services to rows
            // whose UserId equals the user's Id.
            foreach (var doctor in doctors)
            {
                var monthsData = new List<DynamicReportMonthRow>();
                foreach (var month in months)
                {
                    var row = new DynamicReportMonthRow
                    {
                        Month = month.Title,
                        Values = new List<long>()
                    };
                    for (int i = 0; i < settings.Settings.Count; i++)
                    {
                        long value = 0;

                        var column = settings.Settings[i];

                        // محاسبه مقدار هر ستون

                        foreach (var childColumn in column.ChildColumns.OrderBy(x => x.PriorityNumber))
                        {
                            value += await CalculateHeaderValue(
                                column,
                                childColumn,
                                doctor.Id,
                                settingId,
                                month,
                                centerInfo
                            );
                        }

                        row.Values.Add(value);

                    }
                    monthsData.Add(row);

                }
                // A DynamicReportCollectionCenter per user, holding the raw monthly rows until
                // they are reshaped near the end.
                result.collections.Add(new DynamicReportCollectionCenter { MonthsData=monthsData, DoctorName = doctor.Name });
            }
            // Column totals use the overloads without a user filter, exactly as in the other two
            // builders.
            for (int j = 0; j < settings.Settings.Count; j++)
            {
                List<DynamicReportTotalCell> yearTotalCels = new List<DynamicReportTotalCell>();
                for (int i = 0; i < settings.Settings[j].ChildColumns.Count; i++)
                {
                    var dynamicReportSettingDataHeadType = new DynamicReportTotalCell();
                    dynamicReportSettingDataHeadType.Values = new List<long>();

                    long value = 0;

                    var column = settings.Settings[j];

                    var childColumn = column.ChildColumns[i];


                    dynamicReportSettingDataHeadType.Title = childColumn.DynamicReportChildColumn.Name;
                    List<long> list = new List<long>();
                    // محاسبه مقدار هر ستون

                    foreach (var month in months)
                    {
                        long vv = await CalculateHeaderValue(
                               column,
                               childColumn,
                               settingId,
                               month,
                               centerInfo
                           );
                        list.Add(vv);
                        dynamicReportSettingDataHeadType.Values.Add(vv);
                    }

                    value += await CalculateHeaderValue(
                            column,
                            childColumn,
                            settingId,
                            new PersianDateTime(year, 1, 1),
                            centerInfo,
                            list
                        );
                    yearTotalCels.Add(dynamicReportSettingDataHeadType);


                }
                result.YearTotals.InsertRange(result.YearTotals.Count, yearTotalCels);
            }
            for (int j = 0; j < settings.Settings.Count; j++)
            {
                List<List<DynamicReportTotalCell>> yearTotalCelss = [];
                for (int i = 0; i < settings.Settings[j].ChildColumns.Count; i++)
                {


                    var dynamicReportSettingDataHeadType = new DynamicReportTotalCell();
                    dynamicReportSettingDataHeadType.Values = new List<long>();
                    List<DynamicReportTotalCell> yearTotalCels = [];

                    long value = 0;

                    var column = settings.Settings[j];

                    var childColumn = column.ChildColumns[i];


                    dynamicReportSettingDataHeadType.Title = childColumn.DynamicReportChildColumn.Name;
                    List<long> list = new List<long>();


                    // محاسبه مقدار هر ستون

                    foreach (var month in months)
                    {
                        long vv = await CalculateHeaderValue(
                               column,
                               childColumn,
                               settingId,
                               month,
                               centerInfo
                           );

                        list.Add(vv);
                        dynamicReportSettingDataHeadType.Values.Add(vv);

                    }
                    value += await CalculateHeaderValue(
                            column,
                            childColumn,
                            settingId,
                            new PersianDateTime(year, 1, 1),
                            centerInfo,
                            list
                        );
                    yearTotalCels.Add(dynamicReportSettingDataHeadType);

                    yearTotalCelss.Add(yearTotalCels);


                }
                result.MonthTotals.InsertRange(result.MonthTotals.Count, yearTotalCelss);

            }

            // Copies YearTotals[m].Values into each MonthTotals entry. This has to happen before
            // anything else is appended to YearTotals.
            List<List<List<DynamicReportTotalCell>>> memberTotals = new List<List<List<DynamicReportTotalCell>>>();
            for (int m = 0; m < result.MonthTotals.Count; m++)
            {
                var list = new List<List<DynamicReportTotalCell>>();
                for (int l = 0; l < result.MonthTotals[m].Count; l++)
                {
                    list.Add(new List<DynamicReportTotalCell>());
                    list[l].AddRange(result.MonthTotals[m][l]);
                    var dd = new DynamicReportTotalCell();
                    dd.Values = new List<long>();
                    dd.Values.InsertRange(dd.Values.Count, result.YearTotals[m].Values);
                    dd.Title = result.MonthTotals[m][l].Title;
                    list[l].Add(dd);
                }
                memberTotals.Add(list);
            }
            result.MonthTotals = memberTotals;
            foreach (var row in result.MonthsData)
            {
                var dd = new DynamicReportTotalCell();
                dd.Values = new List<long>();
                dd.Values.Add(row.Values.Sum());
                dd.Title = row.Month;
                result.YearTotals.Add(dd);
            }


            // Same reshaping as the doctor report: one single-value cell for each column of each
            // month row. Each entry also gets a new, empty DynamicReportCollectionMonthTotal.
            List<DynamicReportCollectionCenter> dynamicReportCollections = new List<DynamicReportCollectionCenter>();
            for (int j = 0; j < result.collections.Count; j++)
            {
                List<List<DynamicReportTotalCell>> list = new List<List<DynamicReportTotalCell>>();
                for (int m = 0; m < result.collections[j].MonthsData.Count; m++)
                {
                    var d = new List<DynamicReportTotalCell>();
                    var this1 = result.collections[j].MonthsData[m];
                    for (int l = 0; l < this1.Values.Count; l++)
                    {
                        d.Add(new DynamicReportTotalCell { Values = [this1.Values[l]], Title = this1.Month });
                    }
                    list.Add(d);
                }
                // DoctorName is carried over from the entry created during the user loop.
                dynamicReportCollections.Add(new DynamicReportCollectionCenter
                {
                    monthTotals=new DynamicReportCollectionMonthTotal(),
                    DoctorName = result.collections[j].DoctorName,
                    MonthsData = list
                });
            }
            // collections now holds the reshaped center entries in user order.
            result.collections = dynamicReportCollections;
            return result;
        }

        /// <summary>
        /// Yearly overload, selected by a PersianDateTime argument. It uses that value's StartDate
        /// and EndDate, with EndOfDay applied so that records on the last day are included. Column
        /// types other than Bimeh and Custom load their data from GetReceptionPaymentNew and then
        /// filter it. valueLength feeds only LastMoney.
        /// </summary>
        async Task<long> CalculateHeaderValue(
     DynamicReportSettingDataHeadType parentColumn,
     DynamicReportSettingDataChildType leaf,
     int settingId,
     PersianDateTime month,
     BaseCenterDto centerInfo, List<long> valueLength=null)
        {
            // Bimeh and Custom are loaded from their services, and Doctor and every other head
            // type from GetReceptionPaymentNew. Every branch assigns serviceResult before the
            // switch reads it.
            IEnumerable<DoneService> serviceResult = null;
            // The result arrives through the continuation, and awaiting the continuation ensures
            // serviceResult is set before the switch runs.
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.Bimeh)
                _ = await _InsuranceService.ServiceResultOfInsurance(
                       settingId, month.StartDate, month.EndDate.EndOfDay(), centerInfo,
                       VisitTimeStatus.ReservationTime
                   ).ContinueWith(x => serviceResult = x.Result);
            else if (parentColumn.ColumnType == DynamicReportHeadColumnType.Custom)
                _ = await _CustomCenterService.GetDataNecessaryForFilterReceptionCustomCenter(
                        settingId, month.StartDate, month.EndDate.EndOfDay(),
                        VisitTimeStatus.ReservationTime, centerInfo, null
                    ).ContinueWith(x => serviceResult = ((IEnumerable<DoneService>)x.Result).AsEnumerable());
            else if(parentColumn.ColumnType== DynamicReportHeadColumnType.Doctor)
            {
                // shiftTime comes from the first ShiftTimes row. An empty table leaves it null,
                // and the later time comparison then throws NullReferenceException during the
                // switch.
                var shiftTime = await _dbContext.ShiftTimes.Select(x => new { x.From, x.UpTo }).FirstOrDefaultAsync();
                serviceResult = await _reservationService.GetReceptionPaymentNew(month.StartDate, month.EndDate.EndOfDay(), centerInfo);

                // Keeps services with a PaymentDoneDate, or services that have a ReceptionId, a
                // payment method other than UnPayed and a ManualSubmitReceptionDate.
                serviceResult = serviceResult.Where(x => x.PaymentDoneDate != null || (x.ReceptionId != null && x.PaymentMethod != null && x.PaymentMethod != PaymentMethod.UnPayed && x.ManualSubmitReceptionDate != null))
                    .Where(x => {
                       
                        // Runs lazily while the switch enumerates. Doctor keeps only visits
                        // outside the shift window, the reverse of FreeDay: with 08:00 to 14:00, a
                        // visit at 15:30 is kept and one at 09:00 is dropped.
                        var time = TimeSpan.Parse(x.VisitEnterTime);
                       
                        return !(time >= shiftTime.From && time <= shiftTime.UpTo);
                    });
            }
            else
            {
                // Every head type other than Bimeh, Custom and Doctor starts from the full
                // reservation data for the range; the checks below then narrow it.
                serviceResult = await _reservationService.GetReceptionPaymentNew(month.StartDate, month.EndDate.EndOfDay(), centerInfo);

                if (parentColumn.ColumnType == DynamicReportHeadColumnType.InsuranceCenter)
                {
                    // A caller with CrossCenterAccess also requires the service's CenterId to
                    // equal its own; otherwise any row with an InsuranceCenterId is kept.
                    if (centerInfo.CrossCenterAccess)
                        serviceResult = serviceResult.Where(x => x.InsuranceCenterId != null && x.CenterId==centerInfo.CenterId);
                    else
                        serviceResult = serviceResult.Where(x => x.InsuranceCenterId != null);
                }
                // SectionHall keeps only services tied to a section hall.
                if (parentColumn.ColumnType == DynamicReportHeadColumnType.SectionHall)
                    serviceResult = serviceResult.Where(x => x.SectionHallId != null);

                // FreeDay keeps visits inside the shift window, with both bounds included.
                if (parentColumn.ColumnType == DynamicReportHeadColumnType.FreeDay)
                {
                    var shiftTime = await _dbContext.ShiftTimes.Select(x => new { x.From, x.UpTo }).FirstOrDefaultAsync();
                    // VisitEnterTime is parsed twice per row, once for each bound. Both parses are
                    // deferred until the switch enumerates.
                    serviceResult = serviceResult.Where(x => TimeSpan.Parse(x.VisitEnterTime) >= shiftTime.From && TimeSpan.Parse(x.VisitEnterTime) <= shiftTime.UpTo);
                    ;
                }

            
            
            }
            // Each arm enumerates the deferred, filtered sequence again, so the filters and parses
            // above run again in every arm that is evaluated.
            return leaf.ColumnType switch
            {
                DynamicReportChildColumnType.InsuranceShare =>
                    serviceResult.Where(x => x.IsSupplement == false).Sum(x => x.InsuranceShareAmount),

                DynamicReportChildColumnType.DifferenceInTariffDiscount =>
                    serviceResult.Sum(x => x.CenterDiscount + x.ServiceDiscount + x.Discount + x.InsuranceContractDiscount + x.SupplementInsuranceContractDiscount),

                DynamicReportChildColumnType.TariffInsuranceShare =>
                    serviceResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.Count => serviceResult.Count(),
                DynamicReportChildColumnType.TariffDeductibles =>
                    serviceResult.Sum(x => x.SupplementInsuranceShareAmount),

                DynamicReportChildColumnType.CashInPersonal =>
                    serviceResult.SelectMany(x => x.ReceptionPayments).Sum(x => x.Amount),

                DynamicReportChildColumnType.UnpaidByPatient =>
                    serviceResult.Where(x => x.PaymentMethod == PaymentMethod.UnPayed && x.IsSupplement!=true).Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.RequestedServiceQuantity =>
                    serviceResult.Count(),

                DynamicReportChildColumnType.RequestedServiceTariff =>
                    serviceResult.Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.DoctorHonorarium =>
                    serviceResult.SelectMany(x => x.DoneServiceUsers).Sum(x => x.UserShareAmount ?? 0),
                DynamicReportChildColumnType.DoctorCashInsurance =>
                   serviceResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.DoctorCashSupplementInsurance =>
                   serviceResult.Sum(x => x.SupplementInsuranceShareAmount),
                DynamicReportChildColumnType.PreInsuranceAmount =>
                   serviceResult.Sum(x => x.InsuranceShareAmount + x.SupplementInsuranceShareAmount + (x.PrePaymentInsuranceCoverage??0)),
                DynamicReportChildColumnType.LastMoney =>
                   valueLength.Sum(x=>x),
                _ => 0
            };

            
        }
        // تابع محاسبه مقدار یک ستون
        async Task<long> CalculateHeaderValue(
     DynamicReportSettingDataHeadType parentColumn,
     DynamicReportSettingDataChildType leaf,
     int settingId,
     JalaliMonthModel month,
     BaseCenterDto centerInfo)
        {
            
            // Five-argument month overload, used for the center-wide rows and for every totals
            // loop. Reservation data goes through LoadReceptionServices with the month's StartDate
            // and EndDate as given.
            IEnumerable<DoneService> serviceResult = null;
            // The Bimeh and Custom branches match those of the yearly overload but pass EndDate
            // without EndOfDay.
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.Bimeh)
                _ = await _InsuranceService.ServiceResultOfInsurance(
                       settingId, month.StartDate, month.EndDate, centerInfo,
                       VisitTimeStatus.ReservationTime
                   ).ContinueWith(x => serviceResult = x.Result);
            else if (parentColumn.ColumnType == DynamicReportHeadColumnType.Custom)
                _ = await _CustomCenterService.GetDataNecessaryForFilterReceptionCustomCenter(
                        settingId, month.StartDate, month.EndDate,
                        VisitTimeStatus.ReservationTime, centerInfo, null
                    ).ContinueWith(x => serviceResult = ((IEnumerable<DoneService>)x.Result).AsEnumerable());
            else if (parentColumn.ColumnType == DynamicReportHeadColumnType.Doctor)
            {
                // Loaded from the first ShiftTimes row and read only inside the Where below.
                var shiftTime = await _dbContext.ShiftTimes.Select(x => new { x.From, x.UpTo }).FirstOrDefaultAsync();
                
                
                // LoadReceptionServices applies none of its head-type filters for a Doctor column,
                // so this is the unfiltered reservation data for the month.
                serviceResult = await LoadReceptionServices(parentColumn, month, centerInfo);
                // The payment condition matches the yearly overload: a completed payment date, or
                // a reception with a non-UnPayed method and a manual submit date.
                serviceResult = serviceResult.Where(x => x.PaymentDoneDate != null || (x.ReceptionId != null && x.PaymentMethod != null && x.PaymentMethod != PaymentMethod.UnPayed && x.ManualSubmitReceptionDate != null))
                    .Where(x => {
                        if (parentColumn.ColumnType == DynamicReportHeadColumnType.InsuranceCenter)
                        {
                            var time = TimeSpan.Parse(x.VisitEnterTime);

                            return !(time >= shiftTime.From && time <= shiftTime.UpTo);
                        }
                    return true;
                    });
            }
            else
                serviceResult = await LoadReceptionServices(parentColumn, month, centerInfo);
            
            // IsSupplement != true keeps rows where the flag is false or null, so UnpaidByPatient
            // here also counts rows with no flag.
            return leaf.ColumnType switch
            {
                DynamicReportChildColumnType.InsuranceShare =>
                    serviceResult.Where(x => x.IsSupplement == false).Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.Count=>serviceResult.Count(),
                DynamicReportChildColumnType.DifferenceInTariffDiscount =>
                    serviceResult.Sum(x => x.CenterDiscount + x.ServiceDiscount + x.Discount + x.InsuranceContractDiscount + x.SupplementInsuranceContractDiscount),

                DynamicReportChildColumnType.TariffInsuranceShare =>
                    serviceResult.Sum(x => x.InsuranceShareAmount),

                DynamicReportChildColumnType.TariffDeductibles =>
                    serviceResult.Sum(x => x.SupplementInsuranceShareAmount),

                DynamicReportChildColumnType.CashInPersonal =>
                    serviceResult.SelectMany(x => x.ReceptionPayments).Sum(x => x.Amount),

                DynamicReportChildColumnType.UnpaidByPatient =>
                    serviceResult.Where(x => x.PaymentMethod == PaymentMethod.UnPayed && x.IsSupplement != true).Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.RequestedServiceQuantity =>
                    serviceResult.Count(),

                DynamicReportChildColumnType.RequestedServiceTariff =>
                    serviceResult.Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.DoctorHonorarium =>
                    serviceResult.SelectMany(x => x.DoneServiceUsers).Sum(x => x.UserShareAmount ?? 0),
                DynamicReportChildColumnType.DoctorCashInsurance =>
                   serviceResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.DoctorCashSupplementInsurance =>
                   serviceResult.Sum(x => x.SupplementInsuranceShareAmount),
                DynamicReportChildColumnType.PreInsuranceAmount =>
                   serviceResult.Sum(x => x.InsuranceShareAmount + x.SupplementInsuranceShareAmount + (x.PrePaymentInsuranceCoverage??0)),

                _ => 0
            };

                
        }

        /// <summary>
        /// Same loading and filtering as the five-argument month overload, then narrowed to the
        /// services whose UserId is doctorId.
        /// </summary>
        async Task<long> CalculateHeaderValue(
     DynamicReportSettingDataHeadType parentColumn,
     DynamicReportSettingDataChildType leaf,
     int doctorId,
     int settingId,
     JalaliMonthModel month,
     BaseCenterDto centerInfo)
        {
            // Loading follows the five-argument month overload. Every branch, including Bimeh and
            // Custom, is then narrowed to doctorId.
            IEnumerable<DoneService> serviceResult = null;
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.Bimeh)
                _ = await _InsuranceService.ServiceResultOfInsurance(
                       settingId, month.StartDate, month.EndDate, centerInfo,
                       VisitTimeStatus.ReservationTime
                   ).ContinueWith(x => serviceResult = x.Result);
            else if (parentColumn.ColumnType == DynamicReportHeadColumnType.Custom)
                _ = await _CustomCenterService.GetDataNecessaryForFilterReceptionCustomCenter(
                        settingId, month.StartDate, month.EndDate,
                        VisitTimeStatus.ReservationTime, centerInfo, null
                    ).ContinueWith(x => serviceResult = ((IEnumerable<DoneService>)x.Result).AsEnumerable());
            else if (parentColumn.ColumnType == DynamicReportHeadColumnType.Doctor)
            {
                var shiftTime = await _dbContext.ShiftTimes.Select(x => new { x.From, x.UpTo }).FirstOrDefaultAsync();
                // LoadReceptionServices returns the unfiltered month data for a Doctor column, as
                // in the five-argument overload.
                serviceResult = await LoadReceptionServices(parentColumn, month, centerInfo);
                serviceResult = serviceResult.Where(x => x.PaymentDoneDate != null || (x.ReceptionId != null && x.PaymentMethod != null && x.PaymentMethod != PaymentMethod.UnPayed && x.ManualSubmitReceptionDate != null))
                    .Where(x => {
                        if (parentColumn.ColumnType == DynamicReportHeadColumnType.InsuranceCenter)
                        {
                            var time = TimeSpan.Parse(x.VisitEnterTime);

                            return !(time >= shiftTime.From && time <= shiftTime.UpTo);
                        }
                    return true ;
                    });
            }
            else
                serviceResult = await LoadReceptionServices(parentColumn, month, centerInfo);
            // Applied after the branch, so results from the insurance and custom-center services
            // are narrowed by UserId as well. A doctorId that matches no row leaves an empty
            // sequence, and every sum is then 0.
            serviceResult = serviceResult.Where(x => x.UserId == doctorId);

            // Empty input yields 0 from every Sum and Count, and no arm reads valueLength here.
            return leaf.ColumnType switch
            {
                DynamicReportChildColumnType.InsuranceShare =>
                    serviceResult.Where(x => x.IsSupplement == false).Sum(x => x.InsuranceShareAmount),

                DynamicReportChildColumnType.DifferenceInTariffDiscount =>
                    serviceResult.Sum(x => x.CenterDiscount + x.ServiceDiscount + x.Discount + x.InsuranceContractDiscount + x.SupplementInsuranceContractDiscount),

                DynamicReportChildColumnType.TariffInsuranceShare =>
                    serviceResult.Sum(x => x.InsuranceShareAmount),

                DynamicReportChildColumnType.TariffDeductibles =>
                    serviceResult.Sum(x => x.SupplementInsuranceShareAmount),

                DynamicReportChildColumnType.CashInPersonal =>
                    serviceResult.SelectMany(x => x.ReceptionPayments).Sum(x => x.Amount),

                DynamicReportChildColumnType.UnpaidByPatient =>
                    serviceResult.Where(x => x.PaymentMethod == PaymentMethod.UnPayed).Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.RequestedServiceQuantity =>
                    serviceResult.Count(),

                DynamicReportChildColumnType.RequestedServiceTariff =>
                    serviceResult.Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.DoctorHonorarium =>
                    serviceResult.SelectMany(x => x.DoneServiceUsers).Sum(x => x.UserShareAmount ?? 0),
                DynamicReportChildColumnType.DoctorCashInsurance =>
                   serviceResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.DoctorCashSupplementInsurance =>
                   serviceResult.Sum(x => x.SupplementInsuranceShareAmount),
                DynamicReportChildColumnType.PreInsuranceAmount =>
                   serviceResult.Sum(x => x.InsuranceShareAmount + x.SupplementInsuranceShareAmount + (x.PrePaymentInsuranceCoverage??0)),

                _ => 0
            };

          
        }
        // تابع محاسبه مقدار یک ستون
        async Task<long> CalculateHeaderValue(
     DynamicReportSettingDataHeadType parentColumn,
     DynamicReportSettingDataChildType leaf,
     int doctorId,
     IEnumerable<DoneService> serviceResult, List<long> valueLength = null)
        {

            if (parentColumn.ColumnType == DynamicReportHeadColumnType.Doctor && parentColumn.ColumnType != DynamicReportHeadColumnType.Doctor)
                serviceResult = serviceResult.Where(x => x.UserId == doctorId);
            // The overload applies its head-type filters to the sequence it is given and loads
            // only shift times. InsuranceCenter does not check CenterId here.
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.InsuranceCenter)
                serviceResult = serviceResult.Where(x => x.InsuranceCenterId != null);
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.SectionHall)
                serviceResult = serviceResult.Where(x => x.SectionHallId != null);
            // The same inclusive shift-window filter as FreeDay in the other overloads, reading
            // the first ShiftTimes row.
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.FreeDay)
            {
                var shiftTime = await _dbContext.ShiftTimes.Select(x => new { x.From, x.UpTo }).FirstOrDefaultAsync();
                serviceResult = serviceResult.Where(x => TimeSpan.Parse(x.VisitEnterTime) >= shiftTime.From && TimeSpan.Parse(x.VisitEnterTime) <= shiftTime.UpTo);
                ;
            }
            // LastMoney sums valueLength, whose default is null; a call that leaves it out makes
            // Enumerable.Sum throw ArgumentNullException.
            return leaf.ColumnType switch
            {
                DynamicReportChildColumnType.InsuranceShare =>
                    serviceResult.Where(x => x.IsSupplement == false).Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.Count=> serviceResult.Count(),
                DynamicReportChildColumnType.DifferenceInTariffDiscount =>
                    serviceResult.Sum(x => x.CenterDiscount + x.ServiceDiscount + x.Discount + x.InsuranceContractDiscount + x.SupplementInsuranceContractDiscount),

                DynamicReportChildColumnType.TariffInsuranceShare =>
                    serviceResult.Sum(x => x.InsuranceShareAmount),

                DynamicReportChildColumnType.TariffDeductibles =>
                    serviceResult.Sum(x => x.SupplementInsuranceShareAmount),

                DynamicReportChildColumnType.CashInPersonal =>
                    serviceResult.SelectMany(x => x.ReceptionPayments).Sum(x => x.Amount),

                DynamicReportChildColumnType.UnpaidByPatient =>
                    serviceResult.Where(x => x.PaymentMethod == PaymentMethod.UnPayed).Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.RequestedServiceQuantity =>
                    serviceResult.Count(),

                DynamicReportChildColumnType.RequestedServiceTariff =>
                    serviceResult.Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.DoctorHonorarium =>
                    serviceResult.SelectMany(x => x.DoneServiceUsers).Sum(x => x.UserShareAmount ?? 0),
                DynamicReportChildColumnType.DoctorCashInsurance =>
                   serviceResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.DoctorCashSupplementInsurance =>
                   serviceResult.Sum(x => x.SupplementInsuranceShareAmount),
                DynamicReportChildColumnType.PreInsuranceAmount =>
                   serviceResult.Sum(x => x.InsuranceShareAmount + x.SupplementInsuranceShareAmount + (x.PrePaymentInsuranceCoverage??0)),
                DynamicReportChildColumnType.LastMoney =>
                   valueLength.Sum(x => x),
            

                _ => 0
            };

            
        }
        /// <summary>
        /// Loads reservation services for the month's range and applies the head-type filters that
        /// the month overloads share. The result is deferred, so the filters run when the caller
        /// enumerates it.
        /// </summary>
        private async Task<IEnumerable<DoneService>> LoadReceptionServices(DynamicReportSettingDataHeadType parentColumn, JalaliMonthModel month, BaseCenterDto centerInfo)
        {
            // EndDate is passed as it stands, without the EndOfDay that the yearly overload
            // applies.
            IEnumerable<DoneService> serviceResult = await _reservationService.GetReceptionPaymentNew(month.StartDate, month.EndDate, centerInfo);
            // A caller with CrossCenterAccess also requires a matching CenterId; otherwise only a
            // set InsuranceCenterId is required.
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.InsuranceCenter)
                serviceResult = serviceResult.Where(x => x.InsuranceCenterId != null && (!centerInfo.CrossCenterAccess || x.CenterId == centerInfo.CenterId));
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.SectionHall)
                serviceResult = serviceResult.Where(x => x.SectionHallId != null);
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.FreeDay)
            {
                // shiftTime is read once per call, and the lambda below captures it.
                var shiftTime = await _dbContext.ShiftTimes.Select(x => new { x.From, x.UpTo }).FirstOrDefaultAsync();
                serviceResult = serviceResult.Where(x => TimeSpan.Parse(x.VisitEnterTime) >= shiftTime.From && TimeSpan.Parse(x.VisitEnterTime) <= shiftTime.UpTo);
            }
            // For head types with no filter here, such as Doctor and Custom, the service data
            // comes back unchanged.
            return serviceResult;
        }
        /// <summary>
        /// Overload without a doctor id that works on a given sequence. It applies the
        /// InsuranceCenter, SectionHall and FreeDay filters and then the same reductions as the
        /// other overloads.
        /// </summary>
        private async Task<long> CalculateHeaderValue(
    DynamicReportSettingDataHeadType parentColumn,
    DynamicReportSettingDataChildType leaf,
    IEnumerable<DoneService> serviceResult, List<long> valueLength = null)
        {

            // No CenterId check is made here, whatever the caller's CrossCenterAccess.
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.InsuranceCenter)
                serviceResult = serviceResult.Where(x => x.InsuranceCenterId != null);
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.SectionHall)
                serviceResult = serviceResult.Where(x => x.SectionHallId != null);
            if (parentColumn.ColumnType == DynamicReportHeadColumnType.FreeDay)
            {
                var shiftTime = await _dbContext.ShiftTimes.Select(x => new { x.From, x.UpTo }).FirstOrDefaultAsync();
                serviceResult = serviceResult.Where(x => TimeSpan.Parse(x.VisitEnterTime) >= shiftTime.From && TimeSpan.Parse(x.VisitEnterTime) <= shiftTime.UpTo);
                ;
            }
            // With a null valueLength, every arm except LastMoney still works; LastMoney throws
            // ArgumentNullException from Sum.
            return leaf.ColumnType switch
            {
                DynamicReportChildColumnType.InsuranceShare =>
                    serviceResult.Where(x => x.IsSupplement == false).Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.Count => serviceResult.Count(),
                DynamicReportChildColumnType.DifferenceInTariffDiscount =>
                    serviceResult.Sum(x => x.CenterDiscount + x.ServiceDiscount + x.Discount + x.InsuranceContractDiscount + x.SupplementInsuranceContractDiscount),

                DynamicReportChildColumnType.TariffInsuranceShare =>
                    serviceResult.Sum(x => x.InsuranceShareAmount),

                DynamicReportChildColumnType.TariffDeductibles =>
                    serviceResult.Sum(x => x.SupplementInsuranceShareAmount),

                DynamicReportChildColumnType.CashInPersonal =>
                    serviceResult.SelectMany(x => x.ReceptionPayments).Sum(x => x.Amount),

                DynamicReportChildColumnType.UnpaidByPatient =>
                    serviceResult.Where(x => x.PaymentMethod == PaymentMethod.UnPayed).Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.RequestedServiceQuantity =>
                    serviceResult.Count(),

                DynamicReportChildColumnType.RequestedServiceTariff =>
                    serviceResult.Sum(x => x.ServiceCost),

                DynamicReportChildColumnType.DoctorHonorarium =>
                    serviceResult.SelectMany(x => x.DoneServiceUsers).Sum(x => x.UserShareAmount ?? 0),
                DynamicReportChildColumnType.DoctorCashInsurance =>
                   serviceResult.Sum(x => x.InsuranceShareAmount),
                DynamicReportChildColumnType.DoctorCashSupplementInsurance =>
                   serviceResult.Sum(x => x.SupplementInsuranceShareAmount),
                DynamicReportChildColumnType.PreInsuranceAmount =>
                   serviceResult.Sum(x => x.InsuranceShareAmount + x.SupplementInsuranceShareAmount + (x.PrePaymentInsuranceCoverage??0)),
                DynamicReportChildColumnType.LastMoney =>
                   valueLength.Sum(x => x),

                _ => 0
            };

         
        }

    }
}
