using System.Linq.Expressions;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Requests.DoctorDeductions;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models.Common;
using VelraNo.Domain.Entities.DoctorSalary;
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
    private ApplicationDbContext myContext => _context;
    private ICenterService currentUser => _centerService;


    public async Task AddOrUpdate(UpdateDoctorSalarySettingDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Every query and new row below is limited to this center's clinic and office.
        var centerInfo = currentUser.GetCenterId();

        // A null service list counts as empty. Each item costs two queries, and a failure on any
        // item throws before anything is written.
        foreach (DoctorCenterServiceDto item in request.CenterServices ?? [])
        {


            //Check ServiceDetailId
            var serviceCost = await myContext.CenterServiceDetails.FilterCenter(centerInfo)
                .Where(x => x.ServiceDetailId == item.ServiceDetailId)
                .Select(x => new { x.Id, x.ServiceCost }).FirstOrDefaultAsync();

            // The service must exist within the current center. FilterCenter scopes the lookup, so
            // an id from another center fails here.
            if (serviceCost == null)
                throw new BadRequestException($"کد خدمت مرکز {item.ServiceDetailId} صحیح نمی باشد");


            if (item.PaymentMethod == CenterServicePaymentMethodForProvider.Percentage)
            {
                if (item.DoctorFinancialPercent == null)
                    throw new BadRequestException("درصد سهم پزشک مشخص نشده است");
                // Only the field that matches the payment method is kept. The other one is cleared
                // so a stale value cannot be read later.
                item.DoctorFinancialAmount = null;
            }
            else
            {
                if (item.DoctorFinancialAmount == null)
                    throw new BadRequestException("مبلغ سهم پزشک مشخص نشده است");

                item.DoctorFinancialPercent = null;

                // Only a fixed amount is checked against the center's service cost. A percentage
                // share is not bounded here.
                if (item.DoctorFinancialAmount > serviceCost.ServiceCost)
                    throw new BadRequestException("مبلغ سهم پزشک نمی تواند بیشتر از هزینه خدمت باشد");
            }


            var currentDoctorCenterService = await myContext.DoctorCenterServices.FilterCenter(centerInfo)
                .Where(x => x.DoctorId == request.DoctorId && x.ServiceDetailId == item.ServiceDetailId)
                .FirstOrDefaultAsync();

            if (currentDoctorCenterService != null)
            {
                // The shift and holiday percents are checked against the basis already stored,
                // before line 103 overwrites it, and only when a record exists. A null percent
                // compares as false and passes.
                if (item.HolidayDoctorFinancialPercent > currentDoctorCenterService.CalculationBasisPercent)
                    throw new BadRequestException(
                        $"درصد روز تعطیل نمیتواند از {currentDoctorCenterService.CalculationBasisPercent} بیشتر باشد ");

                if (item.MorningDoctorFinancialPercent > currentDoctorCenterService.CalculationBasisPercent)
                    throw new BadRequestException(
                        $"درصد شیفت صبح نمیتواند از {currentDoctorCenterService.CalculationBasisPercent} بیشتر باشد ");

                if (item.EveningDoctorFinancialPercent > currentDoctorCenterService.CalculationBasisPercent)
                    throw new BadRequestException(
                        $"درصد شیفت عصر نمیتواند از {currentDoctorCenterService.CalculationBasisPercent} بیشتر باشد ");

                if (item.NightDoctorFinancialPercent > currentDoctorCenterService.CalculationBasisPercent)
                    throw new BadRequestException(
                        $"درصد شیفت شب نمیتواند از {currentDoctorCenterService.CalculationBasisPercent} بیشتر باشد ");

                currentDoctorCenterService.PaymentMethod = item.PaymentMethod;
                currentDoctorCenterService.DoctorFinancialPercent = item.DoctorFinancialPercent;
                currentDoctorCenterService.DoctorFinancialAmount = item.DoctorFinancialAmount;
                currentDoctorCenterService.HolidayDoctorFinancialAmount = item.HolidayDoctorFinancialAmount;
                currentDoctorCenterService.HolidayDoctorFinancialPercent = item.HolidayDoctorFinancialPercent;

                currentDoctorCenterService.MorningDoctorFinancialPercent = item.MorningDoctorFinancialPercent;
                currentDoctorCenterService.MorningDoctorFinancialAmount = item.MorningDoctorFinancialAmount;
                currentDoctorCenterService.EveningDoctorFinancialPercent = item.EveningDoctorFinancialPercent;
                currentDoctorCenterService.EveningDoctorFinancialAmount = item.EveningDoctorFinancialAmount;
                currentDoctorCenterService.NightDoctorFinancialPercent = item.NightDoctorFinancialPercent;
                currentDoctorCenterService.NightDoctorFinancialAmount = item.NightDoctorFinancialAmount;

                // A missing basis is stored as 100.
                currentDoctorCenterService.CalculationBasisPercent = item.CalculationBasisPercent ?? 100;
            }
            else
            {
                myContext.DoctorCenterServices.Add(new DoctorCenterService()
                {
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId,
                    DoctorId = request.DoctorId,

                    ServiceDetailId = item.ServiceDetailId,
                    PaymentMethod = item.PaymentMethod,
                    DoctorFinancialPercent = item.DoctorFinancialPercent,
                    DoctorFinancialAmount = item.DoctorFinancialAmount,
                    HolidayDoctorFinancialAmount = item.HolidayDoctorFinancialAmount,
                    HolidayDoctorFinancialPercent = item.HolidayDoctorFinancialPercent,


                    MorningDoctorFinancialPercent = item.MorningDoctorFinancialPercent,
                    MorningDoctorFinancialAmount = item.MorningDoctorFinancialAmount,
                    EveningDoctorFinancialPercent = item.EveningDoctorFinancialPercent,
                    EveningDoctorFinancialAmount = item.EveningDoctorFinancialAmount,
                    NightDoctorFinancialPercent = item.NightDoctorFinancialPercent,
                    NightDoctorFinancialAmount = item.NightDoctorFinancialAmount,

                    CalculationBasisPercent = item.CalculationBasisPercent ?? 100
                });
            }


        }


        // MonthSalary and WorkedShift are loaded so the list can be replaced as a whole and the
        // stored shift counts can be read below.
        var currentDoctorSalary = await myContext.DoctorSalarySettings
            .Include(x => x.MonthSalary).Include(x => x.WorkedShift).FilterCenter(centerInfo).Where(x =>
                x.DoctorId == request.DoctorId && x.Year == request.Year && x.Month ==
                request.Month)
            .FirstOrDefaultAsync();


        //Check MonthlySalaryItemId

        List<MonthSalarySetting>? model;
        if (request.MonthlySalary?.Any() == true)
        {
            // Ids are de-duplicated only for the existence check. Repeated ids still become
            // separate rows in the model below.
            var requestIds = request
                .MonthlySalary
                .Select(x => x.MonthlySalaryItemId).Distinct()
                .ToList();
            var ids = await myContext.MonthlySalaryItems.Where(x => requestIds.Contains(x.Id)).Select(x => x.Id)
                .ToListAsync();
            // If the request lists 3, 5 and 9 and only 3 and 5 exist, the message names 9.
            var incorrectIds = requestIds.Except(ids).ToList();
            if (incorrectIds.Any()) throw new BadRequestException($"کد {string.Join(',', incorrectIds)} در لیست حقوق ماهانه صحیح نمی \u200Cباشد");
        }

        // This builds the list even when the check above was skipped. A null MonthlySalary gives a
        // null list.
        model = request.MonthlySalary?.Select(x => new MonthSalarySetting()
        {
            MonthlySalaryItemId = x.MonthlySalaryItemId,
            Amount = x.Amount
        }).ToList();







        if (currentDoctorSalary is not null)
        {
            currentDoctorSalary.HolidaysIncreasePercent = request.HolidaysIncreasePercent;
            currentDoctorSalary.HolidaysAmountPerHour = request.HolidaysAmountPerHour;
            currentDoctorSalary.FixedDailyAmount = request.FixedDailyAmount;

            
            // The whole salary-item list is replaced, not merged. A null MonthlySalary in the
            // request leaves the setting with no items.
            currentDoctorSalary.MonthSalary = model;


            currentDoctorSalary.Year = request.Year;
            currentDoctorSalary.Month = request.Month;
            currentDoctorSalary.OvertimeAmountPerHour = request.OvertimeAmountPerHour;

            currentDoctorSalary.OvertimeAmountPerHour = request.OvertimeAmountPerHour;
            currentDoctorSalary.AmountPerHour = request.AmountPerHour;
            // The worked-shift counts and night hours are carried over from the stored record,
            // defaulting to 0. Only the rates come from the request, so a save never resets the
            // counts already recorded for the month.
            currentDoctorSalary.WorkedShift = new WorkedShiftModel()
            {
                MorningShiftCount = currentDoctorSalary.WorkedShift?.MorningShiftCount ?? 0,
                EveningShiftCount = currentDoctorSalary.WorkedShift?.EveningShiftCount ?? 0,
                NightShiftCount = currentDoctorSalary.WorkedShift?.NightShiftCount ?? 0,
                NightShiftHour = currentDoctorSalary.WorkedShift?.NightShiftHour ?? 0,
                MorningAmount = request.WorkedShift.MorningAmount,
                EveningAmount = request.WorkedShift.EveningAmount,
                NightAmount = request.WorkedShift.NightAmount,
                NightAmountPerHour = request.WorkedShift.NightAmountPerHour,
                HolidaysAmountPerHour = request.WorkedShift.HolidaysAmountPerHour
            };

            // A null ShareParticipation in the request stores all three shift percentages as null.
            currentDoctorSalary.ShareParticipation = new SalaryShareParticipation()
            {
                PercentagePerEveningShift = request.ShareParticipation?.PercentagePerEveningShift,
                PercentagePerMorningShift = request.ShareParticipation?.PercentagePerMorningShift,
                PercentagePerNightShift = request.ShareParticipation?.PercentagePerNightShift
            };
        }
        else
        {
            // A new setting starts with the shift counts that WorkedShiftModel defaults to, and
            // only the rates come from the request.
            myContext.DoctorSalarySettings.Add(new DoctorSalarySetting()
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
        await myContext.DoctorDeductions.FilterCenter(centerInfo).Where(x => x.DoctorId == request.DoctorId
                                                                                       && x.Year == request.Year
                                                                                       && x.Month == request.Month)
            .ExecuteDeleteAsync();
        // The month's deductions were already removed by the delete above, which runs at once in
        // the database outside the change tracker. A null or empty list therefore leaves the month
        // with no deductions rather than keeping the old ones.
        if (request.Deductions?.Any() == true)
        {
            var mappedDeduction = mapper.Map<List<DoctorDeduction>>(request.Deductions);
            mappedDeduction.ForEach(x =>
            {
                // Center and doctor are always taken from the current user and the request,
                // whatever the mapped items carried, so a save can only add rows under this center
                // and doctor.
                x.ClinicId = centerInfo.ClinicId;
                x.OfficeId = centerInfo.OfficeId;
                x.DoctorId = request.DoctorId;
                Ensure.EntityExist<Doctor>(x.DoctorId);
            });
            myContext.DoctorDeductions.AddRange(mappedDeduction);
        }
        
        
        //Init Monthly Surplusages
        await myContext.DoctorSurplusages.FilterCenter(centerInfo).Where(x => x.DoctorId == request.DoctorId
                                                                                           && x.Year == request.Year
                                                                                           && x.Month == request.Month)
            .ExecuteDeleteAsync();
        // As with deductions, the old extra payments for this month are already gone. A null or
        // empty list clears the month.
        if (request.Surplusages?.Any() == true)
        {
            var mappedSurplusage = mapper.Map<List<DoctorSurplusage>>(request.Surplusages);
            mappedSurplusage.ForEach(x =>
            {
                x.ClinicId = centerInfo.ClinicId;
                x.OfficeId = centerInfo.OfficeId;
                x.DoctorId = request.DoctorId;
                Ensure.EntityExist<Doctor>(x.DoctorId);
            });
            myContext.DoctorSurplusages.AddRange(mappedSurplusage);
        }


        // One save writes the service shares, the salary setting and the new deductions and extra
        // payments together. The two month deletes above have already run in the database by this
        // point.
        await myContext.SaveChangesAsync();

    }
}
