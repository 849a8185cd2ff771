/*
 * Returns, for the current center and a requested year and month, each doctor with their worked
 * days, hours, overtime and shift counts. A first query lists the doctors in the center's
 * departments with zeroed totals. A second, read-only query loads that month's salary settings for
 * the same center. Each doctor is then matched to a setting and given its figures; doctors without
 * one keep zeros.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using HtmlAgilityPack;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class SalaryService : ISalaryService, IScopedDependency
{
    public async Task<List<GetDoctorWorkTimeResponse>> GetDoctorListAsWorkTimeAsync(GetWorkTimeRequestParams request)
    {
        // The clinic and office ids here scope both queries below, so a doctor outside this center
        // is never listed.
        var centerInfo = _centerService.GetCenterId();
        // Distinct runs in SQL, so a doctor linked to several of the center's departments yields
        // one row, not one per department.
        var doctors = await _context.DoctorDepartments
            .Include(x => x.Doctor)
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId &&
                        !x.IsDelete)
            .Select(x => new GetDoctorWorkTimeResponse
            {
                DoctorId = x.DoctorId,
                Name = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName,
                TotalWorkedDays = 0,
                TotalWorkedHours = 0,
                TotalOvertimeWorkedHours = 0,
                WorkedShift = new WorkedShiftCountDto()
            }).Distinct().ToListAsync();

        // WorkedShift can be null for a setting, which the shift copy below turns into zeros.
        var settings = await _context.DoctorSalarySettings.AsNoTracking().Include(x => x.WorkedShift)
            .FilterCenter(centerInfo)
            .Where(x => x.Year == request.Year && x.Month == request.Month)
            .Select(x => new
            {
                x.DoctorId,
                x.TotalWorkedDays,
                x.TotalWorkedHours,
                x.TotalOvertimeWorkedHours,
                x.WorkedShift
            }).ToListAsync();

        foreach (var doctor in doctors)
        {
            // Find returns the first match, so if a doctor has two settings for the month, only
            // the first is used.
            var s = settings.Find(x => x.DoctorId == doctor.DoctorId);
            // Such a doctor is still returned, with zero totals and an empty WorkedShift.
            if (s is null)
                continue;

            doctor.TotalWorkedDays = s.TotalWorkedDays;
            doctor.TotalWorkedHours = s.TotalWorkedHours;
            doctor.TotalOvertimeWorkedHours = s.TotalOvertimeWorkedHours;
            //no exception because there are some times that doctor has salary but there is no shift count as worked shift
            doctor.WorkedShift = new WorkedShiftCountDto
            {
                MorningShiftCount = s.WorkedShift?.MorningShiftCount ?? 0,
                EveningShiftCount = s.WorkedShift?.EveningShiftCount ?? 0,
                NightShiftCount = s.WorkedShift?.NightShiftCount ?? 0,
                NightShiftHour = s.WorkedShift?.NightShiftHour ?? 0,
                HolidayHour = s.WorkedShift?.HolidayHour ?? 0
            };
        }

        return doctors;
    }
}
