/*
 * Builds the response for a dynamic report for one year and one report setting, with header, child
 * header, body and footer sections. Stored user metadata on the report supplies the header, child
 * header and footer values. The setting's head and body types drive the body rows, whose figures
 * come from _dynamicReportHandlingToDbService. Every body row is produced before the summary row
 * is appended, so the summary is always the last body row. Its total is built from one
 * query-and-calculate pass, or one pass per month when the setting has a custom date range.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Persistence.RepositoryClasses;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Shared.Utilities;
using System.Text.Json;

namespace VelraNo.Infrastructure.Services
{
    public partial class DynamicReportService : IDynamicReportService, IScopedDependency
    {
        /// <summary>
        /// The report lookup and the setting lookup both use settingId, and either missing raises
        /// BadRequestException before anything is built.
        /// </summary>
        public async Task<DynamicReportResponse> GetDynamicReportData(int year, int settingId)
        {
            var report =
                await _dynamicReportRepository
                    .GetByReportSettingId(settingId);

            if (report == null)
                throw new BadRequestException("گزارش پیدا نشد");

            var reportSetting =
                await _dynamicReportSettingRepository.GetById(settingId);

            if (reportSetting == null)
                throw new BadRequestException("پروفایل برای تنضیمات گزارش پیدا نشد");

            var response = new DynamicReportResponse();

            //header
            var reportHeaders = new List<DynamicReportHeaderResponse>();

            // The stored header metadata is serialized to JSON and read back as a typed list of
            // type id and value pairs, so each entry can be matched against the setting's head
            // types.
            var headerUserColumnNumber =
                JsonSerializer.Deserialize<List<DynamicReportHeadColumn>>(report.MetaData.SerializeToJson());

            var headerProperties = await _dynamicReportSettingDataHeadTypeRepository.GetBySettingId(settingId);

            // Each header pair gets its own row, numbered in the order of the user columns.
            var headerRow = 0;

            // With two user columns, the header holds four cells: row 0 with the first type title
            // in col 1 and its value in col 2, then row 1 with the second pair.
            foreach (var userColumn in headerUserColumnNumber)
            {
                // First throws InvalidOperationException when a user column refers to a type id
                // that the setting no longer has.
                var headDataHeadType =
                    headerProperties.First(a => a.Id == userColumn.TypeId);

                var col1 = new DynamicReportHeaderResponse
                {
                    Col = 1,
                    Row = headerRow,
                    IsNestedTable = false,
                    Data = headDataHeadType.Title
                };

                var col2 = new DynamicReportHeaderResponse
                {
                    Col = 2,
                    Row = headerRow,
                    IsNestedTable = false,
                    Data = userColumn.Value
                };

                reportHeaders.Add(col1);
                reportHeaders.Add(col2);
                headerRow++;
            }

            response.Header = reportHeaders;

            //Child
            var reportChildHeaders = new List<DynamicReportChildHeaderResponse>();

            // Child header cells keep the column stored in the metadata and are all placed on row
            // 0.
            var childUserColumn =
                JsonSerializer.Deserialize<List<DynamicReportChildColumn>>(report.DataMetaData.SerializeToJson());

            foreach (var userColumn in childUserColumn)
            {
                reportChildHeaders.Add(new DynamicReportChildHeaderResponse
                {
                    Column = userColumn.Column,
                    Data = userColumn.Value,
                    Row = 0
                });
            }

            response.ChildHeaderList = reportChildHeaders;

            //Body

            var bodyList = new List<DynamicReportBodyResponse>();
            long sumData = 0;

            // The summary row is computed here but appended only after the per-head-type rows at
            // 184, so it ends up as the last body row.
            var summaryObj = await HandleWorkTrackCollabrationReportAllDataSummeryTypeAsync(settingId, year);

            var bodyDataList = new List<List<DynamicReportBodyResponse>>();

            var reportSettingDataHeadTypes =
                await _dynamicReportSettingDataHeadTypeRepository.GetBySettingId(reportSetting.Id);

            // Each head type of the setting yields one body row, collected in bodyData and added
            // to bodyDataList.
            foreach (var headType in reportSettingDataHeadTypes)
            {
                var bodyData = new List<DynamicReportBodyResponse>();
                var settingDataBodyTypes = await _dynamicReportSettingDataBodyTypeRepository
                    .GetAllBySettingIdAndHeadTypeId(settingId, headType.Id);

                // Columns start at 2, and columnNumber is not reset between head-type entries of
                // the same row, so cells keep advancing left to right.
                var columnNumber = 2;

                foreach (var dataBodyType in settingDataBodyTypes)
                {
                    // Body type entries are matched by runtime type. Child-type entries add no
                    // cell, and only a head-type entry starts a name cell followed by value cells.
                    switch (dataBodyType)
                    {
                        case Domain.Entities.DynamicReport.DynamicReportSettingDataChildType:
                            break;
                        case DynamicReportSettingDataHeadType headTypeData:
                            {
                                // The head type's display name for the year fills the first cell
                                // of this group.
                                var theName =
                                    await _dynamicReportHandlingToDbService.ReceptionTheNameAsync(year, headTypeData);

                                var data1 = new DynamicReportBodyResponse
                                {
                                    Col = columnNumber,
                                    Row = 0,
                                    IsNestedTable = false,
                                    IsSummaryRow = false,
                                    Data = theName
                                };

                                bodyData.Add(data1);

                                columnNumber++;

                                // Every entry of the same list produces one value cell. For three
                                // entries, the name sits in col 2 and the values in cols 3, 4 and
                                // 5.
                                foreach (var dataBodyTypeNested in settingDataBodyTypes)
                                {
                                    long value;

                                    switch (dataBodyTypeNested)
                                    {
                                        // Body-type entries read a sample count for the year under
                                        // this head type.
                                        case DynamicReportSettingDataBodyType dataBody:
                                            value =
                                                await _dynamicReportHandlingToDbService
                                                    .ReceptionSampleByTypeAsync(year, dataBody, headTypeData);

                                            break;

                                        // End-type entries use their own calculation for the year
                                        // under this head type.
                                        case DynamicReportSettingDataEndType endType:

                                            value = await _dynamicReportHandlingToDbService
                                                .WorkTrackCollabrationEndTypeAsync(year, endType, headTypeData);

                                            break;

                                        // Any other entry, including head and child type entries
                                        // met in this inner pass, writes 0 so that the column
                                        // positions stay aligned.
                                        default:
                                            value = 0;
                                            break;
                                    }

                                    var data2 = new DynamicReportBodyResponse
                                    {
                                        Col = columnNumber,
                                        Row = 0,
                                        IsNestedTable = false,
                                        IsSummaryRow = false,
                                        Data = value.ToString()
                                    };

                                    bodyData.Add(data2);

                                    // The running sum adds every value written into a cell, zeros
                                    // included.
                                    sumData += value;

                                    columnNumber++;
                                }

                                break;
                            }
                    }
                }

                bodyDataList.Add(bodyData);
            }

            bodyDataList.Add(summaryObj);

            response.Body = bodyDataList;

            //Footers
            var footers = new List<DynamicReportFooterResponse>();

            var footerUserColumns =
                JsonSerializer.Deserialize<List<DynamicReportFooterJsonModel>>(report.FooterMetaData.SerializeToJson());

            // Footers follow the setting's footer definitions rather than the stored user values,
            // so a definition without a user value still appears, with an empty value.
            foreach (var reportFooterSetting in reportSetting.DynamicReportSettingFooters)
            {
                string value;

                // First throws when a footer points at a footer type id that the setting does not
                // contain.
                var dataFooterType =
                    reportSetting.DynamicReportSettingDataFooterTypes.First(a => a.Id == reportFooterSetting.TypeId);

                // If several user entries share a footer setting id, only the first is used.
                var userValue = footerUserColumns
                    .Where(a => a.FooterSettingId == reportFooterSetting.Id)
                    .Select(a => a.Value)
                    .FirstOrDefault();

                value = string.IsNullOrWhiteSpace(userValue)
                        ? string.Empty
                        : userValue;


                footers.Add(new DynamicReportFooterResponse
                {
                    Row = reportFooterSetting.Row,
                    Column = reportFooterSetting.Column,
                    TypeName = dataFooterType.TypeName,
                    Value = value
                });
            }

            response.Footers = footers;

            return response;
        }



        /// <summary>
        /// Returns a two-cell summary row: a label at col 2, row 0, and the total at col 3, row 1.
        /// A non-positive settingId or year is rejected before any database work. parentHeadId
        /// defaults to 0 and is only passed through to the query builder.
        /// </summary>
        private async Task<List<DynamicReportBodyResponse>> HandleWorkTrackCollabrationReportAllDataSummeryTypeAsync(int settingId, int year, int parentHeadId = 0)
        {
            if (settingId <= 0 || year <= 0)
                throw new BadRequestException("سال و پروفایل برای گزارش تاثیر گذاشتن در دیتابیس مهم هست");

            var endTypeColumn = new DynamicReportBodyResponse
            {
                Col = 2,
                Data = "جمع کار کرد فعالیت ها",
                IsNestedTable = false,
                IsSummaryRow = true,
                Row = 0
            };

            // sumData is placed in the list first and its Data is replaced at 324, so the returned
            // list carries the final total through this reference.
            var sumData = new DynamicReportBodyResponse
            {
                Col = 3,
                Data = "0",
                IsNestedTable = false,
                IsSummaryRow = true,
                Row = 1
            };

            var list = new List<DynamicReportBodyResponse> { endTypeColumn, sumData };

            long resLong = 0;

            // اگر از تاریخ و تا تاریخ نداشته باشیم نیاز به بازگشت سال آغاز و پایان داریم
            var settingDateRangeType = await _dynamicReportHandlingToDbService
                                           .SettingDataDateRangeTypeAsync(settingId);

            // اگر برای تاریخ از و تا مشخص کرده 
            // تاریخ این سال را در بازه آن محدود می کنیم
            if (settingDateRangeType is { IsCurrectYear: false })
            {
                // Only the configured months that fall in the requested year are processed, each
                // one being queried and summed separately.
                var thereIsTheAppropriateMonthNumbersInThisYear =
                    settingDateRangeType.SettingsOfTheMonthYouWantTheReport.GetJalaliMonths(year).ToList();

                // For months 3, 4 and 5, month 3 runs from the configured start date to its last
                // day, month 4 covers its full length, and month 5 runs from its first day to the
                // configured end date. A single month runs from the configured start date to the
                // configured end date.
                foreach (var currentMonth in thereIsTheAppropriateMonthNumbersInThisYear)
                {
                    DateTime? dateFrom;
                    DateTime? dateTo;

                    // Month objects are compared with Equals against the first and last entries to
                    // decide which boundary rule applies.
                    if (thereIsTheAppropriateMonthNumbersInThisYear.First().Equals(currentMonth))
                    {
                        dateFrom = settingDateRangeType.SettingStartDateOfTheMonthYouWantTheReport
                            .SetJalaliTimeForDateFrom(
                                year,
                                settingDateRangeType.SettingsOfTheMonthYouWantTheReport!.First());

                        // The first month starts at the configured start date and ends at its last
                        // day, unless it is also the last month, which ends at the configured end date.
                        dateTo = thereIsTheAppropriateMonthNumbersInThisYear.Last().Equals(currentMonth)
                            ? settingDateRangeType.SettingEndDateOfTheMonthYouWantTheReport.SetJalaliTimeForDateTo(
                                year,
                                settingDateRangeType.SettingsOfTheMonthYouWantTheReport!.Last())
                            : currentMonth.DateEndOfMonth;
                    }
                    else if (thereIsTheAppropriateMonthNumbersInThisYear.Last().Equals(currentMonth))
                    {
                        // اگر از تاریخ و تا تاریخ برای برای ماه های یک سال داشته باشیم
                        dateFrom = currentMonth.DateFirstOfMonth;

                        // The last of several months ends at the configured end date, placed in
                        // the final configured month of this year.
                        dateTo = settingDateRangeType.SettingEndDateOfTheMonthYouWantTheReport.SetJalaliTimeForDateTo(
                            year,
                            settingDateRangeType.SettingsOfTheMonthYouWantTheReport!.Last());
                    }
                    else
                    {
                        dateFrom = currentMonth.DateFirstOfMonth;
                        dateTo = currentMonth.DateEndOfMonth;
                    }

                    // Each month is a separate query-and-calculate pass, and the month totals are
                    // added together in resLong.
                    var x = await HandleSpecialTypeSummaryAsync(
                        settingId,
                        year,
                        dateFrom,
                        dateTo,
                        parentHeadId);

                    // Each pass result is turned into its JSON text and read back as a long by
                    // TryToLongSubstringStrings with the '}' and ',' delimiters before being
                    // added.
                    resLong += x.SerializeToJson().TryToLongSubstringStrings('}', ',');
                }
            }
            else
            {
                // در صورت انتخاب سال جاری باید تاریخ از و تاریخ تا هر سال جدید باز تنظیم شود

                var x = await HandleSpecialTypeSummaryAsync(
                    settingId,
                    year,
                    null,
                    null,
                    parentHeadId);

                // With no custom range, or the current-year option, a single pass runs with null
                // dates, so the query is limited by the year alone.
                resLong = x.SerializeToJson().TryToLongSubstringStrings('}', ',');
            }

            sumData.Data = resLong.ToString();

            return list;
        }

        /// <summary>
        /// Builds the query for the year, setting, date bounds and parent head, then calculates a
        /// single long from its Queryable and EndType.
        /// </summary>
        private async Task<long> HandleSpecialTypeSummaryAsync(int settingId, int year,
            DateTime? dateFrom, DateTime? dateTo, int parentHeadId)
        {
            var sumDataQuery =
                await _dynamicReportHandlingToDbService
                    .GetReceptionsSpecialTypeQueryAsync(year,
                        settingId,
                        dateFrom,
                        dateTo,
                        parentHeadId);

            var sumData =
                await _dynamicReportHandlingToDbService.CalculateSpecialTypeAsync(year,
                    sumDataQuery.Queryable, sumDataQuery.EndType);

            return sumData;
        }
    }
}
