/*
 * Totals one doctor's earnings from the services they took part in during one Jalali month at one
 * center. The doctor's per-service payment settings are loaded into a dictionary first. Then the
 * month's done services are fetched with their reception, user rows and service detail. Each
 * service with a setting is priced through the salary calculator service. A service without a
 * setting uses the shares already stored on its user rows.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Requests.SalaryService;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.DTOs.Responses.Salary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System.Data;
using DoctorCenterServiceEntity = VelraNo.Domain.Entities.DoctorCenterService;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    /// <summary>
    /// The returned amount holds service cost, discounts, reception and patient counts, and the
    /// doctor and center shares. With no matching done services it comes back with default values.
    /// </summary>
    private async Task<DoctorDoneServiceAmount> GetDoctorSalaryFromProvidingServicesV2Async(int doctorId,
        JalaliMonthModel month, BaseCenterDto centerInfo)
    {
        // DistinctBy keeps the first row loaded for each ServiceDetailId, so ToDictionary gets no
        // duplicate keys. For example, two settings for detail 5 leave only the first one.
        var servicesSetting = (await _context.DoctorCenterServices
                .AsNoTracking()
                .FilterCenter(centerInfo)
                .Where(x => x.DoctorId == doctorId)
                .ToListAsync())
            .DistinctBy(x => x.ServiceDetailId)
            .ToDictionary(x => x.ServiceDetailId, s => s);

        var result = new DoctorDoneServiceAmount();
        // A service is counted when any of its user rows names this doctor, its reception is in
        // the center's clinic and office and is not deleted, and the reception's date part lies
        // between the month's start and end, both included.
        List<DoneService> doneServices = await _context.DoneServices
            .AsNoTracking()
            .Include(x => x.Reception)
            .Include(doneService => doneService.DoneServiceUsers)
            .Include(doneService => doneService.CenterServiceDetail)
            .Where(x => x.DoneServiceUsers.Any(d => d.DoctorId != null && d.DoctorId == doctorId)
                        && x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId
                        && x.Reception.ReceptionDate.Date >= month.StartDate
                        && x.Reception.ReceptionDate.Date <= month.EndDate && !x.Reception.IsDelete)
            .ToListAsync();

        foreach (var doneService in doneServices)
        {
            // These sums and counts cover the whole fetched list rather than the current item, so
            // the value after the last pass is the month total.
            result.ServiceCost = doneServices.Sum(x => x.ServiceCost);
            result.DoctorDiscount = doneServices.Sum(x => x.Discount);
            result.ReceptionCount = doneServices.Select(x => x.ReceptionId).Distinct().Count();
            // Patients are counted once each, even when one patient has several receptions.
            result.PatientCount = doneServices.Select(x => x.Reception.PatientId).Distinct().Count();

            // Settings are matched by the service detail's ServiceDetailId. This needs
            // CenterServiceDetail, which the Include above loads.
            if (servicesSetting.TryGetValue(doneService.CenterServiceDetail.ServiceDetailId, out var doctorService))
            {
                // A new entity is built that copies only the payment method, the percent and
                // amount pairs for each shift, and the calculation basis from the setting, along
                // with this doctor's id.
                var request = new CalculateUserAndCenterAmountDto(new DoctorCenterServiceEntity
                {
                    PaymentMethod = doctorService.PaymentMethod,
                    DoctorFinancialPercent = doctorService.DoctorFinancialPercent,
                    DoctorFinancialAmount = doctorService.DoctorFinancialAmount,

                    HolidayDoctorFinancialPercent = doctorService.HolidayDoctorFinancialPercent,
                    HolidayDoctorFinancialAmount = doctorService.HolidayDoctorFinancialAmount,

                    MorningDoctorFinancialPercent = doctorService.MorningDoctorFinancialPercent,
                    MorningDoctorFinancialAmount = doctorService.MorningDoctorFinancialAmount,

                    EveningDoctorFinancialPercent = doctorService.EveningDoctorFinancialPercent,
                    EveningDoctorFinancialAmount = doctorService.EveningDoctorFinancialAmount,

                    NightDoctorFinancialPercent = doctorService.NightDoctorFinancialPercent,
                    NightDoctorFinancialAmount = doctorService.NightDoctorFinancialAmount,

                    CalculationBasisPercent = doctorService.CalculationBasisPercent,

                    DoctorId = doctorId
                })
                {
                    // The reception date is used as the providing time, with the service's
                    // CreateDate used when Reception is null. DoNotUseShift is false, which lets
                    // shift timing take part.
                    Paid = doneService.ServiceCost, CenterDiscount = doneService.CenterDiscount,
                    ServiceCount = doneService.Count, ServiceDiscount = doneService.ServiceDiscount,
                    UserDiscount = doneService.Discount, DentalKCost = doneService.CenterServiceDetail.DentalKCost,
                    ProvidingDateTime = doneService.Reception?.ReceptionDate ?? doneService.CreateDate,
                    DoNotUseShift = false
                };


                CalculateUserAndCenterSalaryResponse amount =
                    await _salaryCalculatorService.CalculateUserAndCenterIncome(request);
                // A null doctor share from the calculator adds 0, while the center share is added
                // as returned.
                result.DoctorShareAmount += amount.UserShareAmount ?? 0;
                result.CenterShareAmount += amount.CenterShareAmount;
            }
            else
            {
                // Without a setting, only this doctor's user rows on the service add their stored
                // shares. A null share counts as 0.
                var userShares = doneService.DoneServiceUsers.Where(x => x.DoctorId == doctorId).ToList();
                result.DoctorShareAmount += userShares.Sum(x => x.UserShareAmount ?? 0);
                result.CenterShareAmount += userShares.Sum(x => x.CenterShareAmount ?? 0);
            }
        }

        // Both shares accumulate across all services, whichever branch each one took.
        return result;
    }
}
