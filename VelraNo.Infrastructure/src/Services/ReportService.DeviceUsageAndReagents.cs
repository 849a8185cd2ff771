/*
 * Builds three reports for the current center: device usage from done services, an Excel export of
 * that usage, and a reagent summary counting distinct patients. GetQueryDeviceUsageReportAsync
 * composes one filtered query that both the paged device report and the Excel export reuse. The
 * paged report runs that query twice, once paged through AutoMapper projection and once in full
 * for chart totals. GetReagentReportAsync calls two stored procedures through Dapper on the
 * context's connection, feeding the first call's reception ids into the second. It then tallies
 * distinct patients overall and per referral source.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Dapper;
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using System.Data;
using System.Globalization;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReportService : IReportService, IScopedDependency
    {
        #region Device Usage
        /// <summary>
        /// Returns an unexecuted query; nothing reaches the database until a caller enumerates it.
        /// Rows are always limited to receptions of the current center's clinic and office, and to
        /// the reception date range. Each optional filter below is applied only when its value is
        /// present or positive.
        /// </summary>
        public IQueryable<DoneServiceUsedDevice> GetQueryDeviceUsageReportAsync(GetDeviceUsageReportParams request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();
            // AsSplitQuery sends the deep Include chains as separate SQL statements instead of one
            // wide join.
            var query = _context.DoneServiceUsedDevices.AsSplitQuery()
                .Include(x => x.DoneService).ThenInclude(x => x.Reception).ThenInclude(x => x.Patient).ThenInclude(x => x.User)
                .Include(x => x.DoneService).ThenInclude(x => x.Reception).ThenInclude(x => x.Doctor).ThenInclude(x => x.User)
                .Include(x => x.DoneService).ThenInclude(x => x.Reception).ThenInclude(x => x.Assistant)
                .Include(x => x.DoneService).ThenInclude(x => x.CenterServiceDetail).ThenInclude(x => x.ServiceDetail)
                .Include(x => x.ServiceDevice)
                .Where(x => x.DoneService.Reception.ClinicId == centerInfo.ClinicId && x.DoneService.Reception.OfficeId == centerInfo.OfficeId)
                .FilterByDateTime(request, s => s.DoneService.Reception.ReceptionDate);

            // A row matches when any user on its done service carries any of the listed doctor
            // ids. The match goes through DoneServiceUsers, not the reception's own Doctor.
            if (request.DoctorIds?.Any() == true)
            {
                query = query.Where(x => request.DoctorIds.Any(id => x.DoneService.DoneServiceUsers.Any(d => d.DoctorId == id)));
            }

            if (request.AssistantIds?.Any() == true)
            {
                query = query.Where(x => request.AssistantIds.Any(id => x.DoneService.DoneServiceUsers.Any(d => d.AssistantId == id)));
            }

            // Receptions without an insurance are excluded whenever this filter is active.
            if (request.InsuranceIds?.Any() == true)
                query = query.Where(x => x.DoneService.Reception.InsuranceId != null && request.InsuranceIds.Any(id => id == x.DoneService.Reception.InsuranceId));

            if (request.SupplementInsuranceIds?.Any() == true)
                query = query.Where(x => x.DoneService.Reception.SupplementInsuranceId != null && request.SupplementInsuranceIds.Any(id => id == x.DoneService.Reception.SupplementInsuranceId));

            if (request.CreatorId is > 0)
            {
                query = query.Where(x => x.DoneService.Reception.CreatorId == request.CreatorId);
            }

            if (request.CreatorId is > 0)
            {
                query = query.Where(x => x.DoneService.Reception.CreatorId == request.CreatorId);
            }

            if (request.PatientId is > 0)
            {
                query = query.Where(x => x.DoneService.Reception.PatientId == request.PatientId);
            }

            // The custom patient id is only matched within the current clinic and office, so the
            // same number at another center does not match.
            if (request.PatientCustomId is > 0)
            {
                query = query.Where(x => x.DoneService.Reception.Patient.CustomPatientIds.Any(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId && c.CustomId == request.PatientCustomId));
            }

            // Left null, both deleted and non-deleted receptions are returned.
            if (request.IsDelete.HasValue)
            {
                query = query.Where(x => x.DoneService.Reception.IsDelete == request.IsDelete);
            }

            if (request.DepartmentId is > 0)
            {
                query = query.Where(x => x.DoneService.Reception.DepartmentId == request.DepartmentId);
            }

            if (request.DeviceIds?.Any() == true)
            {
                query = query.Where(x => request.DeviceIds.Any(id => id == x.ServiceDeviceId));
            }

            return query;
        }

        public async Task<PagedList<GetServiceDeviceReportDto>> GetDeviceUsageReportAsync(GetDeviceUsageReportParams request)
        {
            var query = GetQueryDeviceUsageReportAsync(request);

            // The page is projected straight to the DTO through the mapper configuration, so only
            // the mapped columns are read for it.
            var data = await query.ToPagedList<DoneServiceUsedDevice, GetServiceDeviceReportDto>(_mapper.ConfigurationProvider,
                request.PageNumber,
                request.PageSize);

            // The chart ignores paging: it loads every filtered row into memory, groups by device,
            // and sums ServiceDeviceUsage per device with its unit's display name.
            data.ExtraData = new
            {
                Chart = (await query.ToListAsync())
                    .GroupBy(x => new { x.ServiceDevice, x.ServiceDeviceId })
                    .Select(x => new
                    {
                        x.Key.ServiceDevice.Name,
                        Value = x.Sum(u => u.ServiceDeviceUsage),
                        Unit = x.Key.ServiceDevice.ConsumptionUnitType.GetDisplayName()
                    })
            };

            return data;
        }

        /// <summary>
        /// Uses the same filtered query as the paged report, so exported rows match the report's
        /// filters.
        /// </summary>
        public async Task<MemoryStream> GetDeviceUsageReportExportToExcelAsync(GetDeviceUsageReportParams request)
        {
            var query = GetQueryDeviceUsageReportAsync(request);

            return await _documentService.ExportReportToExcelAsync<DoneServiceUsedDevice, GetServiceDeviceReportExportDto>(query,
                new ExportToExcelBaseModel { SheetName = "DeviceUsageReport", Title = "کارکرد دستگاه ها" },
                500);
        }
        #endregion

        public async Task<ReagentReceptionSummaryReportResponse> GetReagentReportAsync(GetReagentReportParams request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            // Years of 1000 or less are rejected before any database work.
            if (request.Year <= 1000)
                throw new ApplicationException("سال انتخاب شده نامعتبر است");

            var centerInfo = await _centerService.GetDefaultOfficeAsync();
            // Keys are the patients' OldId values, so the stored-procedure rows below are matched
            // on OldId. ToDictionaryAsync throws if two patients in the clinic share an OldId.
            var patients = await _context.Patients.Where(x => x.ClinicId == centerInfo.ClinicId)
                .Select(x => new { Id = x.Id, OldId = x.OldId }).ToDictionaryAsync(x => x.OldId, x => x.Id);

            var persianCalendar = new PersianCalendar();

            DateTime fromDate;
            DateTime toDate;
            // The range always starts on the first day of the Persian year. A Month of 0 ends it
            // on the year's last day; otherwise it ends on the last day of that month. Example:
            // Year 1402, Month 3 gives 1402/01/01 00:00 through 1402/03/31 23:59:59.099.
            fromDate = persianCalendar.ToDateTime(request.Year, 1, 1, 0, 0, 0, 0);
            if (request.Month == 0)
            {
                toDate = persianCalendar.ToDateTime(request.Year, 12, persianCalendar.GetDaysInMonth(request.Year, 12), 23, 59, 59, 99);
            }
            else
            {
                toDate = persianCalendar.ToDateTime(request.Year, request.Month, persianCalendar.GetDaysInMonth(request.Year, request.Month), 23, 59, 59, 99);
            }

            // Every diagnosis title starts at zero.
            var diagnosis = _context.ReagentDiagnosisTypes.ToDictionary(x => x.Title, x => 0);
            var groupSummaryReport = new Dictionary<string, Dictionary<string, List<GetReagentReportData>>>();

            var checkPatients = new List<int>();
            var referralSourceTypes = ReferralSourceTypes.All.ToList();
            // One list per referral source, keyed by the source's string form. Sources with no
            // patients still appear with a count of zero.
            var checkPatientsByReferralSource = referralSourceTypes.ToDictionary(x => x.ToString(), x => new List<int>());
            var receptionIds = new List<int>();

            // Dapper runs on the EF context's own connection, opened here if needed. It is not
            // closed in this method.
            var connection = _context.Database.GetDbConnection();
            if (connection.State != ConnectionState.Open)
                connection.Open();

            using var result = await connection.QueryMultipleAsync(Extensions.StoreNames.GetXmlReagents,
                new
                {
                    FromDate = fromDate.ToString("yyyy/MM/dd", new System.Globalization.CultureInfo("en-US"))!,
                    ToDate = toDate.ToString("yyyy/MM/dd", new System.Globalization.CultureInfo("en-US"))!,
                    centerInfo.ClinicId,
                    centerInfo.OfficeId,
                },
                commandType: CommandType.StoredProcedure);

            var receptionsResults = result.Read<GetReagentReceptionsData>();

            // Every reception id is collected for the second call, including receptions whose
            // patient is not matched below.
            foreach (var item in receptionsResults)
            {
                receptionIds.Add(item.R_Id);

                // Only rows whose Patient_Id equals some clinic patient's OldId are counted. Each
                // patient is added at most once overall and once per source.
                if (patients.ContainsKey(item.Patient_Id))
                {
                    // A missing referral source is counted as SelfMotivation. Sources that are not
                    // among the dictionary keys are skipped.
                    var referralSource = item.Reception_ReferralSource ?? ReferralSourceTypes.SelfMotivation.ToString();

                    if (!checkPatients.Contains(item.Patient_Id))
                        checkPatients.Add(item.Patient_Id);

                    if (checkPatientsByReferralSource.ContainsKey(referralSource))
                    {
                        if (!checkPatientsByReferralSource[referralSource].Contains(item.Patient_Id))
                            checkPatientsByReferralSource[referralSource].Add(item.Patient_Id);
                    }
                }
            }

            // Receives the same range and center as the first call, plus the reception ids
            // collected above. It allows a 120-second command timeout.
            var virtualReceptionsResults = connection.Query<GetReagentVirtualReceptionsData>(Extensions.StoreNames.GetXmlReagentVirtualReceptions,
                new
                {
                    FromDate = fromDate.ToString("yyyy/MM/dd", new System.Globalization.CultureInfo("en-US"))!,
                    ToDate = toDate.ToString("yyyy/MM/dd", new System.Globalization.CultureInfo("en-US"))!,
                    centerInfo.ClinicId,
                    centerInfo.OfficeId,
                    ReceptionIds = receptionIds
                },
                commandType: CommandType.StoredProcedure,
                commandTimeout: 120);

            foreach (var item in virtualReceptionsResults)
            {
                if (patients.ContainsKey(item.Patient_Id_temp))
                {
                    // The referral source is lowercased before it is used as the lookup key below.
                    // Only keys equal to a dictionary key are counted.
                    item.Reception_ReferralSource_temp = item.Reception_ReferralSource_temp?.ToLower();
                    item.SupplementInsurance_Group_temp = item.SupplementInsurance_Group_temp?.ToLower();

                    // Patients already seen in the first call are not added again, so
                    // CountPatients is a distinct count across both result sets.
                    if (!checkPatients.Contains(item.Patient_Id_temp))
                        checkPatients.Add(item.Patient_Id_temp);

                    var referralSource = item.Reception_ReferralSource_temp ?? ReferralSourceTypes.SelfMotivation.ToString();
                    if (checkPatientsByReferralSource.ContainsKey(referralSource))
                    {
                        if (!checkPatientsByReferralSource[referralSource].Contains(item.Patient_Id_temp))
                            checkPatientsByReferralSource[referralSource].Add(item.Patient_Id_temp);
                    }
                }
            }

            return new ReagentReceptionSummaryReportResponse
            {
                Data = groupSummaryReport,
                AcceptedDiagnosticCounts = diagnosis,
                CountPatients = checkPatients.Count,
                CountsByReferralSources = checkPatientsByReferralSource.ToDictionary(x => referralSourceTypes.Single(c => c == ReferralSourceTypes.Parse(x.Key)).GetDisplayName()!, x => x.Value.Count),
                Title = !string.IsNullOrEmpty(centerInfo?.Name)
                    ? $"خلاصه گزارش پزشکان {request.Year} {centerInfo?.Name}"
                    : $"خلاصه گزارش پزشکان {request.Year}"
            };
        }

    }
}
