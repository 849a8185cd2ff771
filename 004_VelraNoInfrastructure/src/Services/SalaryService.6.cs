using System.Linq.Expressions;
using System.Net.Http.Json;
using HtmlAgilityPack;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Requests.Salary.HolidaySetting;
using VelraNo.Application.DTOs.Requests.Salary.ServiceTaxRate;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities.Factor;
using VelraNo.Domain.Entities.Patients;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Contract;
using VelraNo.Shared.AppEnums;
using HolidaySetting = VelraNo.Domain.Entities.SalarySetting.HolidaySetting;

namespace VelraNo.Infrastructure.Services;

public partial class SalaryService : ISalaryService, IScopedDependency
{
    private ICenterService _currentUserService => _centerService;

    /// <summary>
    /// Lists every doctor assigned to a department in the current user's clinic and office. Counts
    /// start at zero and stay zero for doctors with no salary setting for the requested month.
    /// </summary>
    public async Task<List<GetDoctorWorkTimeResponse>> GetDoctorListAsWorkTimeAsync(GetWorkTimeRequestParams request)
    {
        var centerInfo = _currentUserService.GetCenterId();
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
            // Only the first setting found for a doctor in the month is used.
            var s = settings.Find(x => x.DoctorId == doctor.DoctorId);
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
    
    /// <summary>
    /// Builds one row per active, undeleted doctor that has a tax profile, ordered by last name.
    /// Deduction details are attached only when the doctor has active deductions with a time entry
    /// in the requested month and year; otherwise the row keeps empty deduction fields.
    /// </summary>
    public async Task<List<GetInsuredAndTaxListDetailResponse>> GetInsuredAndTaxDoctorDetailReportAsync(
        GetInsuredAndTaxListRequestParams request, DeductionType deductionType)
    {
        var query = await _context.GetQueryableDoctorWithDepartmentAsNoTracking()
            .Include(x => x.TaxProfile)
            .OrderBy(x => x.LastName)
            .Where(x => x.IsActive == true && x.IsDelete == false && x.TaxProfile != null)
            .Select(x => new
            {
                DoctorId = x.Id,
                x.FirstName,
                x.LastName,
                x.NationalCode,
                x.TaxProfile!.HisaMahani,
                x.TaxProfile!.InsuranceFactor,
                x.TaxProfile.InsuranceNumber,
                x.TaxProfile.InsuranceType,
                x.TaxProfile.RateTaxExcluded,
            }).ToListAsync();


        // Deductions are grouped by SecretaryId, and that key is later matched against doctor ids.
        var deductions = await _context.GetSecretaryDeductionsAsNoTracking()
            .Where(x => x.Active == true && x.Secretary.IsDelete == false &&
                        x.TimeInfos.Any(ti => ti.Month == request.Month && ti.Year == request.Year))
            .GroupBy(x => x.SecretaryId)
            .Select(x => new
            {
                DoctorId = x.Key,
                List = x.Where(sd => sd.Secretary.IsDelete == false && sd.Active == true)
            }).ToListAsync();

        // The capacity of 50 is only a starting size; the list grows past it as needed.
        var result = new List<GetInsuredAndTaxListDetailResponse>(50);

        foreach (var item in query)
        {
            var deductionList = deductions.Find(x => x.DoctorId == item.DoctorId);

            var finalResult = new GetInsuredAndTaxListDetailResponse
            {
                Id = item.DoctorId,
                FirstName = item.FirstName,
                LastName = item.LastName,
                NationalCode = item.NationalCode,
                HisaMahani = item.HisaMahani,
                InsuranceFactor = item.InsuranceFactor,
                InsuranceNumber = item.InsuranceNumber,
                InsuranceType = item.InsuranceType == -1
                    ? item.InsuranceType.ToString()
                    : ((SalaryInsuranceType)item.InsuranceType).GetEnumDisplayName(),
                RateTaxExcluded = item.RateTaxExcluded
            };

            if (deductionList != null)
            {
                        var list = deductionList.List;
                        // Monthly and Odat deduction types are filtered on SalaryInfoDaryafts
                        // amounts. Every other type is filtered on SalaryInfoDocs, where Tax
                        // compares BaseTaxTrustee and Insured compares DailyInsuredPayment.
                        if (DeductionType.DaryaftMahane == deductionType || DeductionType.OdatTaklif == deductionType
                                                                         || DeductionType.OdatMashmool == deductionType
                                                                         || DeductionType.OdatMotefaregheh ==
                                                                         deductionType)
                        {
                            var value = DeductionType.DaryaftMahane == deductionType ? request.SalaryDaryaft :
                                DeductionType.OdatTaklif == deductionType ? request.SalaryIzafat :
                                DeductionType.OdatMashmool == deductionType ? request.SalaryIzafatHassouse :
                                request.SalaryMotefareghe;

                            // A deduction is kept when it has at least one matching entry at or
                            // above the threshold and is linked to this doctor. For example, with
                            // a threshold of 1000, an entry of 1000 passes and 999 does not.
                            list = list
                                .Where(x => x.SalaryInfoDaryafts.Any(si =>
                                    si.MonthInfo == request.Month && si.YearInfo == request.Year &&
                                    si.Amount >= value
                                    && x.DoctorSecretaryDeductions.Any(ds => ds.DoctorId == item.DoctorId)));
                        }
                        else
                        {
                            // Any type that is neither Insured nor Tax gets the tax threshold
                            // here, but the filter below matches neither branch for it, so its
                            // list ends up empty.
                            var value = DeductionType.Insured == deductionType
                                ? request.SalaryBimeh
                                : request.SalaryMaliyat;

                            list = list
                                .Where(x => x.SalaryInfoDocs.Any(si =>
                                    si.MonthInfo == request.Month && si.YearInfo == request.Year &&
                                    ((DeductionType.Tax == deductionType &&
                                      si.BaseTaxTrustee >= value)
                                     ||
                                     (DeductionType.Insured == deductionType && si.DailyInsuredPayment >= value))
                                    && x.DoctorSecretaryDeductions.Any(ds => ds.DoctorId == item.DoctorId)));
                        }

                        // Distinct on the projected ids removes deductions that appear more than
                        // once, so each one is loaded and summed a single time.
                        finalResult.SecretaryDeductions =
                            list.Select(a => new GetInsuredAndTaxListDetailSecretaryDeductionDto
                            {
                                DeductionId = a.Id
                            }).Distinct().ToList();
                        // Each listed deduction must have a salary doc for this month, year and
                        // doctor, because FirstAsync throws when none matches. Only the first
                        // matching doc supplies the two daily amounts.
                        foreach (var deduction in finalResult.SecretaryDeductions)
                        {
                            var time = await _context.GetSalaryInfoDocsAsNoTracking().Where(x =>
                                x.MonthInfo == request.Month && x.YearInfo == request.Year &&
                                x.SecretaryDeductionId == deduction.DeductionId
                                && x.DoctorSalaryTemps.Any(y => y.DoctorId == item.DoctorId)
                            ).Select(ds => new
                            {
                                ds.DailyInsuranceTrustee,
                                ds.DailyInsuredPayment
                            }).FirstAsync();
                            deduction.DailyInsurancePayment = time.DailyInsuranceTrustee;
                            deduction.OurDailyInsurancePayment = time.DailyInsuredPayment;
                        }

                        // With no matching deductions both totals are 0. For example, daily
                        // amounts of 120 and 80 give a total of 200.
                        finalResult.TotalDailyInsurancePayment =
                            finalResult.SecretaryDeductions.Sum(x => x.DailyInsurancePayment);
                        finalResult.TotalOurDailyInsurancePayment =
                            finalResult.SecretaryDeductions.Sum(x => x.OurDailyInsurancePayment);
            }

            result.Add(finalResult);
        }

        return result;
    }
}
