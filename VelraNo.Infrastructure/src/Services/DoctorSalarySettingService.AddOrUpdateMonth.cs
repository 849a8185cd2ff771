/*
 * Saves a doctor's salary setting for one year and month within the current center. If a matching
 * record exists, its rates are overwritten; otherwise a new record is created. Monthly salary item
 * ids in the request are checked against stored items before anything is written. The month's
 * deductions and surplusages are then replaced: existing rows are deleted directly in the
 * database, and the request's rows are mapped, stamped with center, doctor and period, and queued.
 * A single save at the end persists the setting and the queued rows.
 */
using System.Linq.Expressions;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Requests.DoctorDeductions;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.SalarySetting;
using WorkedShiftModel = VelraNo.Domain.Entities.SalarySetting.WorkedShiftModel;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService
    : IDoctorSalaryService, IScopedDependency
{

    /// <summary>
    /// Upsert keyed on doctor, year and month, where the center value is used both to filter the
    /// reads and deletes and to stamp new rows with OfficeId and ClinicId.
    /// </summary>
    public async Task AddOrUpdate(UpdateDoctorSalarySettingDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();



        // MonthSalary and WorkedShift are loaded with the record so the update branch can read the
        // stored shift counts and replace the salary lines on a tracked entity; a null result
        // selects the insert branch.
        var currentDoctorSalary = await _context.DoctorSalarySettings
            .Include(x => x.MonthSalary).Include(x => x.WorkedShift).FilterCenter(centerInfo).Where(x =>
                x.DoctorId == request.DoctorId && x.Year == request.Year && x.Month ==
                request.Month)
            .FirstOrDefaultAsync();


        //Check MonthlySalaryItemId

        List<MonthSalarySetting>? model;
        // Validation runs only for a non-empty list; a null or empty MonthlySalary skips the
        // lookup.
        if (request.MonthlySalary?.Any() == true)
        {
            // Duplicates are collapsed before the lookup, so ids [3, 3, 7] become [3, 7]; if only
            // 3 exists in MonthlySalaryItems, incorrectIds is [7] and a BadRequestException naming
            // 7 is thrown before any change is made.
            var requestIds = request
                .MonthlySalary
                .Select(x => x.MonthlySalaryItemId).Distinct()
                .ToList();
            var ids = await _context.MonthlySalaryItems.Where(x => requestIds.Contains(x.Id)).Select(x => x.Id)
                .ToListAsync();
            var incorrectIds = requestIds.Except(ids).ToList();
            if (incorrectIds.Any()) throw new BadRequestException($"کد {string.Join(',', incorrectIds)} در لیست حقوق ماهانه صحیح نمی \u200Cباشد");
        }

        // The list is built outside the check above, so a null MonthlySalary gives a null model
        // and an empty list gives an empty one, and either replaces whatever salary lines the
        // record held.
        model = request.MonthlySalary?.Select(x => new MonthSalarySetting()
        {
            MonthlySalaryItemId = x.MonthlySalaryItemId,
            Amount = x.Amount
        }).ToList();







        // Update branch: only the tracked entity is changed here, so nothing reaches the database
        // until the save at the end.
        if (currentDoctorSalary is not null)
        {
            currentDoctorSalary.HolidaysIncreasePercent = request.HolidaysIncreasePercent;
            currentDoctorSalary.HolidaysAmountPerHour = request.HolidaysAmountPerHour;
            currentDoctorSalary.FixedDailyAmount = request.FixedDailyAmount;

            
            currentDoctorSalary.MonthSalary = model;


            currentDoctorSalary.Year = request.Year;
            currentDoctorSalary.Month = request.Month;
            currentDoctorSalary.OvertimeAmountPerHour = request.OvertimeAmountPerHour;

            currentDoctorSalary.OvertimeAmountPerHour = request.OvertimeAmountPerHour;
            currentDoctorSalary.AmountPerHour = request.AmountPerHour;
            // The worked-shift counts, night and holiday hours are carried over from the stored record,
            // defaulting to 0. Only the rates come from the request, so a save never resets the
            // counts already recorded for the month.
            currentDoctorSalary.WorkedShift = new WorkedShiftModel()
            {
                MorningShiftCount = currentDoctorSalary.WorkedShift?.MorningShiftCount ?? 0,
                EveningShiftCount = currentDoctorSalary.WorkedShift?.EveningShiftCount ?? 0,
                NightShiftCount = currentDoctorSalary.WorkedShift?.NightShiftCount ?? 0,
                NightShiftHour = currentDoctorSalary.WorkedShift?.NightShiftHour ?? 0,
                HolidayHour = currentDoctorSalary.WorkedShift?.HolidayHour ?? 0,
                MorningAmount = request.WorkedShift.MorningAmount,
                EveningAmount = request.WorkedShift.EveningAmount,
                NightAmount = request.WorkedShift.NightAmount,
                NightAmountPerHour = request.WorkedShift.NightAmountPerHour,
                HolidaysAmountPerHour = request.WorkedShift.HolidaysAmountPerHour
            };

            // ShareParticipation is rebuilt on every save, so a null request section leaves all
            // three percentages null rather than keeping the stored ones.
            currentDoctorSalary.ShareParticipation = new SalaryShareParticipation()
            {
                PercentagePerEveningShift = request.ShareParticipation?.PercentagePerEveningShift,
                PercentagePerMorningShift = request.ShareParticipation?.PercentagePerMorningShift,
                PercentagePerNightShift = request.ShareParticipation?.PercentagePerNightShift
            };
        }
        else
        {
            // Insert branch: only the shift rates come from the request, and the shift counts and
            // hours are left unassigned, unlike the update branch, which carries them over.
            _context.DoctorSalarySettings.Add(new DoctorSalarySetting()
            {
                OfficeId = centerInfo.OfficeId,
                ClinicId = centerInfo.ClinicId,
                DoctorId = request.DoctorId,
                HolidaysIncreasePercent = request.HolidaysIncreasePercent,
                HolidaysAmountPerHour = request.HolidaysAmountPerHour,
                FixedDailyAmount = request.FixedDailyAmount,
                MonthSalary = model,
                Year = request.Year,
                Month = request.Month,
                OvertimeAmountPerHour = request.OvertimeAmountPerHour,

                AmountPerHour = request.AmountPerHour,
                WorkedShift = new WorkedShiftModel()
                {
                    MorningAmount = request.WorkedShift.MorningAmount,
                    EveningAmount = request.WorkedShift.EveningAmount,
                    NightAmount = request.WorkedShift.NightAmount,
                    NightAmountPerHour = request.WorkedShift.NightAmountPerHour,
                    HolidaysAmountPerHour = request.WorkedShift.HolidaysAmountPerHour
                },
                ShareParticipation = new SalaryShareParticipation()
                {
                    PercentagePerEveningShift = request.ShareParticipation?.PercentagePerEveningShift,
                    PercentagePerMorningShift = request.ShareParticipation?.PercentagePerMorningShift,
                    PercentagePerNightShift = request.ShareParticipation?.PercentagePerNightShift
                }
            });
        }
        
        
        //Init Monthly Deductions
        await _context.DoctorDeductions.FilterCenter(centerInfo).Where(x => x.DoctorId == request.DoctorId
                                                                                       && x.Year == request.Year
                                                                                       && x.Month == request.Month)
            .ExecuteDeleteAsync();
        // Deductions are replaced as a whole for the period: the delete above runs even when the
        // request has none, so a null or empty list leaves the month with no deductions.
        if (request.Deductions?.Any() == true)
        {
            // The ownership and period fields on each mapped entity are overwritten from the
            // request and center, so every row belongs to this doctor, month and center whatever
            // the mapping filled in.
            var mappedDeduction = _mapper.Map<List<DoctorDeduction>>(request.Deductions);
            mappedDeduction.ForEach(x =>
            {
                x.ClinicId = centerInfo.ClinicId;
                x.OfficeId = centerInfo.OfficeId;
                x.DoctorId = request.DoctorId;
                x.Year = request.Year; x.Month = request.Month;
                Ensure.EntityExist<Doctor>(x.DoctorId);
            });
            _context.DoctorDeductions.AddRange(mappedDeduction);
        }
        
        
        //Init Monthly Surplusages
        await _context.DoctorSurplusages.FilterCenter(centerInfo).Where(x => x.DoctorId == request.DoctorId
                                                                                           && x.Year == request.Year
                                                                                           && x.Month == request.Month)
            .ExecuteDeleteAsync();
        // Surplusages follow the same replace pattern as deductions: the delete above always runs,
        // and new rows are queued only when the request supplies some.
        if (request.Surplusages?.Any() == true)
        {
            // Each mapped surplusage is stamped with the same center, doctor and period as the
            // deductions, so both sets match the salary setting saved below.
            var mappedSurplusage = _mapper.Map<List<DoctorSurplusage>>(request.Surplusages);
            mappedSurplusage.ForEach(x =>
            {
                x.ClinicId = centerInfo.ClinicId;
                x.OfficeId = centerInfo.OfficeId;
                x.DoctorId = request.DoctorId;
                x.Year = request.Year; x.Month = request.Month;
                Ensure.EntityExist<Doctor>(x.DoctorId);
            });
            _context.DoctorSurplusages.AddRange(mappedSurplusage);
        }


        // One save writes the salary setting and the new deductions and extra
        // payments together. The two month deletes above have already run in the database by this
        // point.
        await _context.SaveChangesAsync();

    }
}
