/*
 * Builds a one-month work-time summary for every assistant linked to a department of the current
 * clinic and office. The first query turns each non-deleted assistant-department link into a
 * response with zero totals and an empty shift count. The second query loads that center's salary
 * settings for the requested year and month. The loop copies a matching setting's totals and shift
 * counts onto each response, so assistants without a setting are returned with zeros.
 */
using DocumentFormat.OpenXml.Vml;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;


namespace VelraNo.Infrastructure.Services;

public partial class SalaryService : ISalaryService, IScopedDependency
{
    #region GetAssistantWorkTime

    public async Task<List<GetAssistantWorkTimeResponse>> GetAssistantWorkTime(
        GetWorkTimeRequestParams request)
    {

        // The same center info scopes both queries, so responses and settings come from one clinic
        // and office.
        var centerInfo = _centerService.GetCenterId();

        // Distinct runs on the projected rows, so an assistant linked to several departments of
        // the center, whose rows match, is listed once.
        var assistants = await _context
           .AssistantDepartments
              .Include(x => x.Assistant)
                 .ThenInclude(x => x.AssistantSalarySetting)
                    .Where(x =>
                       x.Department.ClinicId == centerInfo.ClinicId &&
                       x.Department.OfficeId == centerInfo.OfficeId &&
                       x.IsDelete == false)
                          .Select(x => new GetAssistantWorkTimeResponse()
                          {
                              AssistantId = x.AssistantId,

                              Name = x.Assistant.FirstName + " " + x.Assistant.LastName,

                              TotalWorkedDays = 0,
                              TotalWorkedHours = 0,
                              TotalOvertimeWorkedHours = 0,

                              WorkedShift = new WorkedShiftCountDto()

                          }).Distinct().ToListAsync();

        // Read without tracking, since these rows are only copied into responses and never saved.
        var assistantSalarySetting = await _context
            .AssistantSalarySetting
                .AsNoTracking()
                .Include(x => x.WorkedShift)
                    .FilterCenter(centerInfo)
                    .Where(x =>
                            x.Year == request.Year &&
                            x.Month == request.Month)
        .Select(x => new
                {
                    x.AssistantId,
                    x.TotalWorkedDays,
                    x.TotalWorkedHours,
                    x.TotalOvertimeWorkedHours,
                    x.WorkedShift
                }).ToListAsync();


        foreach (var assistant in assistants)
        {
            // Find is a linear search that returns the first match, so if several settings share
            // this assistant and month, only the first is used.
            var salarySetting = assistantSalarySetting.Find(x => x.AssistantId == assistant.AssistantId);

            if (salarySetting != null)
            {
                assistant.TotalWorkedDays = salarySetting.TotalWorkedDays;
                assistant.TotalWorkedHours = salarySetting.TotalWorkedHours;
                assistant.TotalOvertimeWorkedHours = salarySetting.TotalOvertimeWorkedHours;
                // A null shift record gives zero for all four counts rather than failing.
                assistant.WorkedShift = new WorkedShiftCountDto()
                {
                    MorningShiftCount = salarySetting.WorkedShift?.MorningShiftCount ?? 0,
                    EveningShiftCount = salarySetting.WorkedShift?.EveningShiftCount ?? 0,
                    NightShiftCount = salarySetting.WorkedShift?.NightShiftCount ?? 0,
                    NightShiftHour = salarySetting.WorkedShift?.NightShiftHour ?? 0,
                };
            }
        }
        return assistants;
    }
    #endregion

}
