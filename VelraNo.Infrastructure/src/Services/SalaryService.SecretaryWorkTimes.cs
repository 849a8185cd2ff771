/*
 * Builds the monthly work-time report for secretaries in the current center. It lists each
 * secretary assigned to a non-deleted department in the center's clinic and office, with all
 * totals set to zero. It then overlays the worked days, hours, overtime and shift counts stored in
 * their salary settings for the requested year and month.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

// ReSharper disable InconsistentNaming

namespace VelraNo.Infrastructure.Services
{
    public partial class SalaryService : ISalaryService, IScopedDependency
    {
        public async Task<List<GetSecretaryWorkTimeResponse>> GetSecretaryWorkTime(GetWorkTimeRequestParams request)
        {
            // The same center identifiers scope both queries, so the secretary list and the salary
            // settings come from one clinic and office.
            var centerInfo = _centerService.GetCenterId();
            var secretarys = _context
                .SecretaryDepartments
                .Include(x => x.Secretary)
                .ThenInclude(x => x.AssistantSalarySetting)
                .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId && !x.IsDelete)
                .Select(x => new GetSecretaryWorkTimeResponse
                {
                    SecretaryId = x.SecretaryId,
                    Name = x.Secretary.FirstName + " " + x.Secretary.LastName,
                    TotalWorkedDays = 0,
                    TotalWorkedHours = 0,
                    TotalOvertimeWorkedHours = 0,
                    WorkedShift = new WorkedShiftCountDto()
                });

            // A secretary linked to several departments projects identical rows, so Distinct
            // collapses them into one entry.
            var result = await secretarys.Distinct().ToListAsync();

            // Only settings whose Year and Month both match the request are read, into anonymous
            // records that are not tracked.
            var workedShifts = await _context
                .SecretarySalarySetting
                .AsNoTracking()
                .Include(x => x.WorkedShift)
                .FilterCenter(centerInfo)
                .Where(x => x.Year == request.Year && x.Month == request.Month)
                .Select(x => new { x.SecretaryId, x.TotalWorkedDays, x.TotalWorkedHours, x.TotalOvertimeWorkedHours, x.WorkedShift })
                .ToListAsync();

            foreach (var assistant in result)
            {
                // Find returns the first setting for this secretary, so if two settings match the
                // same month, only the first is used.
                var workedShift = workedShifts.Find(x => x.SecretaryId == assistant.SecretaryId);
                // Secretaries with no setting for the month keep the zero totals and the empty
                // shift counts.
                if (workedShift is not null)
                {
                    assistant.TotalWorkedDays = workedShift.TotalWorkedDays;
                    assistant.TotalWorkedHours = workedShift.TotalWorkedHours;
                    assistant.TotalOvertimeWorkedHours = workedShift.TotalOvertimeWorkedHours;
                    // A setting without WorkedShift data still yields a shift object, with each
                    // count defaulting to 0 through the null-conditional operators.
                    assistant.WorkedShift = new WorkedShiftCountDto
                    {
                        MorningShiftCount = workedShift.WorkedShift?.MorningShiftCount ?? 0,
                        EveningShiftCount = workedShift.WorkedShift?.EveningShiftCount ?? 0,
                        NightShiftCount = workedShift.WorkedShift?.NightShiftCount ?? 0,
                        NightShiftHour = workedShift.WorkedShift?.NightShiftHour ?? 0,
                        HolidayHour = workedShift.WorkedShift?.HolidayHour ?? 0
                    };
                }
            }
            return result;
        }
    }
}
