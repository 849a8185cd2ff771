/*
 * Builds an assistant's monthly work report for the current clinic and office. It resolves the
 * requested Jalali month to a date range, then loads the done services the assistant took part in,
 * together with their receptions. For the same range it loads the assistant's attendance records.
 * Done services are grouped by reception day, and each group is passed with the attendance groups
 * to MapDailyWork, whose results form the report list. When no done services match, only the month
 * name and the assistant's name are returned.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using AutoMapper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Wordprocessing;
using DNTCommon.Web.Core;
using DNTPersianUtils.Core;
using HtmlAgilityPack;
using HtmlToOpenXml;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.AsssistantSalary;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence;
using VelraNo.Persistence.Extensions;
using VelraNo.Persistence.Migrations;
using VelraNo.Services.Dto.Requests;
using Directory = System.IO.Directory;
using Task = System.Threading.Tasks.Task;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using ListDto = VelraNo.Application.DTOs.Responses.Report.GetAssistantMonthlyWorkReportResponse.ListDto;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    public async Task<GetAssistantMonthlyWorkReportResponse> GetAssistantMonthlyWorkReportAsync(GetAssistantSalaryParams parameters)
    {
        Ensure.ArgumentNotNull(parameters, nameof(parameters));
        
        // centerInfo supplies the ClinicId and OfficeId that scope both queries below.
        var centerInfo = _centerService.GetCenterId();

        // month supplies MonthName and the StartDate and EndDate bounds, which are both compared
        // inclusively against calendar dates.
        var month = _jalaliCalender.GetPersianMonth(parameters.Year, parameters.Month);

        // FirstOrDefaultAsync yields null when no user has this id, so AssistantFullName can be
        // null.
        var assistantName = await _context.Users.Where(x => x.Id == parameters.AssistantId)
            .Select(x => x.FirstName + " " + x.LastName).FirstOrDefaultAsync();

        var result = new GetAssistantMonthlyWorkReportResponse
        {
            MonthName = month.MonthName,
            AssistantFullName = assistantName
        };
        
        // The filtered Include loads only this assistant's DoneServiceUsers rows, while the Where
        // keeps services with at least one such row in a non-deleted reception of this clinic and
        // office. AsSplitQuery runs the includes as separate queries, and results come newest
        // CreateDate first.
        var doneServices = await _context.DoneServices.Include(x => x.Reception)
            .Include(doneService => doneService.DoneServiceUsers.Where(d => d.AssistantId == parameters.AssistantId))
            .Where(x =>
                x.DoneServiceUsers.Any(d => d.AssistantId != null && d.AssistantId == parameters.AssistantId) &&
                x.Reception.ClinicId == centerInfo.ClinicId &&
                x.Reception.OfficeId == centerInfo.OfficeId &&
                x.Reception.ReceptionDate.Date >= month.StartDate &&
                x.Reception.ReceptionDate.Date <= month.EndDate && !x.Reception.IsDelete)
            .OrderByDescending(x => x.CreateDate).AsNoTracking().AsSplitQuery().ToListAsync();
        
        if (!doneServices.Any())
            return result;
        
        // Attendances are matched by the day of CreateDate, and only records with an EndDateTime
        // are kept. This query is skipped entirely when no done services exist.
        var attendanceList = await _context.Attendances.FilterCenter(centerInfo).Where(x =>
                x.UserId == parameters.AssistantId && x.CreateDate.Date >= month.StartDate &&
                x.CreateDate.Date <= month.EndDate && x.EndDateTime.HasValue
            )
            .ToListAsync();

        // Records created on the same day fall into one group, and the whole grouped list is
        // passed to every MapDailyWork call.
        var attendances = attendanceList.GroupBy(x => x.CreateDate.Date)
            .ToList(); 
        
        // Grouping uses the calendar day of ReceptionDate, so two receptions on the same day
        // at different times form one group.
        var groupedByDate = doneServices.GroupBy(x => x.Reception.ReceptionDate.Date).Select(group => MapDailyWork(group, attendances)).ToList();
        result.List = groupedByDate;
        return result;
    }
}
