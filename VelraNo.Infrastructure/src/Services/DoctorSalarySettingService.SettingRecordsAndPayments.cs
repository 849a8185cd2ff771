/*
 * Manages a doctor's salary-setting record and works out how a performed service's amount is split
 * between the doctor and the center. Each public method that touches a single doctor, setting or
 * service first reads the caller's clinic and office scope from _centerService.GetCenterId(). It
 * compares that scope with the row before reading or changing it, and throws BadRequestException
 * on a missing row or a mismatch. GetValidSalaryRecord is the shared load-and-authorize step for
 * reading and deleting settings. CalculateDoctorPaymentAsync loads the doctor's settings and one
 * done service and hands both to CalculateDoctorShare, while the two GetDoctor... queries return
 * per-day grouped totals for one clinic.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.DoctorSalarySetting;
using VelraNo.Application.DTOs.Responses.DoctorSalarySetting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.Constants;
using System.Linq.Expressions;
using AutoMapper;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService
    : IDoctorSalaryService, IScopedDependency
{
    /// <summary>
    /// Loads the setting with Doctor and Doctor.Office so the scope test can reach the office's
    /// MotherId. A missing id and a scope mismatch both end in BadRequestException, so callers only
    /// ever get back a record that passed the test.
    /// </summary>
    private async Task<DoctorSalarySettings> GetValidSalaryRecord(int doctorSalaryId, BaseCenterDto userCenter)
    {
        var doctorSalarySetting = await _context.DoctorSalarySettings.Include(x => x.Doctor)
            .ThenInclude(x => x.Office).FirstOrDefaultAsync(x => x.Id == doctorSalaryId);

        if (doctorSalarySetting is null)
        {
            throw new BadRequestException("پزشک یافت نشد");
        }
        
        // Access is granted in three cases. The first is an office-only caller whose office is the
        // MotherId of the doctor's office. Because && binds tighter than ||, the second branch
        // means either a caller with no office whose ClinicId equals the record's, or a caller
        // with an office equal to the record's OfficeId.
        bool allowAccess = false;
        if (userCenter.ClinicId == null && userCenter.OfficeId != null &&
            doctorSalarySetting.Doctor?.Office?.MotherId == userCenter.OfficeId)
        {
            allowAccess = true;
        }
        else if (userCenter.OfficeId == null && userCenter.ClinicId == doctorSalarySetting.ClinicId || 
                 (userCenter.OfficeId != null && doctorSalarySetting.OfficeId == userCenter.OfficeId))
        {
            allowAccess = true;
        }
        
        if (!allowAccess)
        {
            throw new BadRequestException("کد پزشک صحیح نمی باشد");
        }


        return doctorSalarySetting;
    }

    #region Doctor Salary Setting

    public async Task<DoctorSalarySettingsResponse> GetDoctorSalarySettingAsync(int doctorSalaryId)
    {
        var userCenter = _centerService.GetCenterId();

        var doctorSalarySetting = await GetValidSalaryRecord(doctorSalaryId, userCenter);
        return _mapper.Map<DoctorSalarySettingsResponse>(doctorSalarySetting);
    }

    /// <summary>
    /// Upserts the settings row for a doctor. The first row found for DoctorId is overwritten;
    /// otherwise a new one is created under the caller's center. The row id is returned either way.
    /// </summary>
    public async Task<long> AddOrEditDoctorSalarySettingAsync(DoctorSalarySettingDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var doctorExists = await _context.Doctors.AnyAsync(a => a.Id == request.DoctorId);
        if (!doctorExists)
            throw new BadRequestException("شناسه پزشک نامعتبر است");
        var userCenter = _centerService.GetCenterId();
        // Only the first matching row is read; any further rows for the same doctor are left as
        // they are.
        var existingRecord = await _context.DoctorSalarySettings.Where(a=>a.DoctorId==request.DoctorId).FirstOrDefaultAsync();
        if (existingRecord is not null)
        {
            // Editing uses a narrower test than reading: the caller's clinic or office must equal
            // the one stored on the row, and there is no MotherId case, so a parent office that
            // passes GetValidSalaryRecord does not pass here.
            var centerAccess =
                (userCenter.ClinicId != null && existingRecord.ClinicId == userCenter.ClinicId) ||
                (userCenter.OfficeId != null && existingRecord.OfficeId == userCenter.OfficeId);

            if (!centerAccess)
            {
                throw new BadRequestException("کد پزشک صحیح نمی باشد");
            }

            existingRecord.DoctorSalarySettingType = request.DoctorSalarySettingType;
            existingRecord.SalaryType = request.SalaryType;
            existingRecord.Receptionist = request.Receptionist;
            existingRecord.Percentage = request.Percentage;
            existingRecord.ExternalServicesPercentage = request.ExternalServicesPercentage;
            existingRecord.FixedAmount = request.FixedAmount;
            existingRecord.ExternalServicesFixed = request.ExternalServicesFixed;

            await _context.SaveChangesAsync();
            return existingRecord.Id;
        }
        else
        {
            // FirstAsync finds the doctor because its existence was checked at the top of the
            // method; Office is included for the MotherId test.
            var doctor = await _context.Doctors.Include(x => x.Office)
                .FirstAsync(x => x.Id == request.DoctorId);
            // The three cases of GetValidSalaryRecord, checked against the doctor's own ClinicId
            // and OfficeId because no setting row exists yet.
            var doctorAccess =
                (userCenter.ClinicId == null && userCenter.OfficeId != null &&
                 doctor.Office?.MotherId == userCenter.OfficeId) ||
                (userCenter.OfficeId == null && doctor.ClinicId == userCenter.ClinicId) ||
                (userCenter.OfficeId != null && doctor.OfficeId == userCenter.OfficeId);

            if (!doctorAccess)
            {
                throw new BadRequestException("کد پزشک صحیح نمی باشد");
            }

            // The new row takes OfficeId and ClinicId from the caller's scope rather than from the
            // doctor, and those stored values are what later access checks on this row compare
            // against.
            var entityRecord = new DoctorSalarySettings()
            {
                DoctorId = request.DoctorId,
                DoctorSalarySettingType = request.DoctorSalarySettingType,
                SalaryType = request.SalaryType,
                Receptionist = request.Receptionist,
                Percentage = request.Percentage,
                ExternalServicesPercentage = request.ExternalServicesPercentage,
                FixedAmount = request.FixedAmount,
                ExternalServicesFixed = request.ExternalServicesFixed,
                OfficeId = userCenter.OfficeId,
                ClinicId = userCenter.ClinicId,
            };
            _context.DoctorSalarySettings.Add(entityRecord);
            await _context.SaveChangesAsync();
            return entityRecord.Id;
        }
    }

    public async Task DeleteDoctorSalarySettingAsync(int salarySettingId)
    {
        // This lookup only gives a separate not-found message. GetValidSalaryRecord then reloads
        // the row with its doctor and office and applies the scope test, and the row it returns is
        // the one removed.
        var record = await _context.DoctorSalarySettings.FindAsync(salarySettingId);

        if (record == null )
        {
            throw new BadRequestException("تنظیمات حقوقی پزشک یافت نشد");
        }

        var userCenter = _centerService.GetCenterId();
        record = await GetValidSalaryRecord(salarySettingId, userCenter);

        _context.DoctorSalarySettings.Remove(record);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Checks the doctor and the done service against the caller's scope, then returns the service
    /// cost split into doctor and center shares. Example: Amount 1,000,000 with a percentage-based
    /// general setting of 30 gives a doctor share of 300,000 and a center share of 700,000.
    /// </summary>
    public async Task<SalaryCalculationResult> CalculateDoctorPaymentAsync(
        SalaryCalculationRequest request)
    {
        var userCenter = _centerService.GetCenterId();
        var doctorInfo = await _context.Doctors.Include(x => x.Office)
            .FirstOrDefaultAsync(x =>x.Id == request.DoctorId);
        
        if(doctorInfo is null)
        {
            throw new BadRequestException("پزشک یافت نشد");
        }

        // With no clinic in scope, only the MotherId case is accepted, so an office-only caller
        // must be the parent of the doctor's office and a direct office match is rejected on this
        // path. With a clinic in scope, the doctor must share the caller's clinic when no office
        // is set, or the caller's office when one is.
        if (userCenter.ClinicId == null)
        {
            if (doctorInfo.Office?.MotherId != userCenter.OfficeId)
            {
                throw new BadRequestException("کد پزشک صحیح نمی باشد");
            }
        }
        else if (userCenter.OfficeId == null && doctorInfo.ClinicId != userCenter.ClinicId ||
                 (userCenter.OfficeId != null && doctorInfo.OfficeId != userCenter.OfficeId))
        {
            throw new BadRequestException("کد پزشک صحیح نمی باشد");
        }
        
        // Get doctor payment settings

        var paymentSettings = await _context.DoctorSalarySettings
            .FirstOrDefaultAsync(x => x.DoctorId == request.DoctorId);

        if (paymentSettings is null)
        {
            throw new BadRequestException("تنظیمات حقوقی پزشک یافت نشد");
        }


        // Get doctor's done 
        // services

        DoctorDoneService? doneService = await _context.DoctorDoneServices
            .Include(x => x.Appointment)
            .Include(x=>x.Patient)
            .Include(x=>x.Operation)
            .Include(x=>x.OperationCategory)
            .FirstOrDefaultAsync(x => x.Id == request.DoneServiceId);

        if (doneService is null)
        {
            throw new BadRequestException("خدمت انجام شده یافت نشد");
        }

        // The done service goes through the same shape of scope test, using the service's own
        // ClinicId and OfficeId and its doctor's office MotherId.
        if (userCenter.ClinicId == null)
        {
            if (doneService.Doctor?.Office?.MotherId != userCenter.OfficeId)
            {
                throw new BadRequestException("کد خدمت صحیح نمی باشد");
            }
        }
        else if (userCenter.OfficeId == null && doneService.ClinicId != userCenter.ClinicId ||
                 (userCenter.OfficeId != null && doneService.OfficeId != userCenter.OfficeId))
        {
            throw new BadRequestException("کد خدمت صحیح نمی باشد");
        }

        var doctorPaymentAmount = CalculateDoctorShare(paymentSettings, doneService);
        // The center gets whatever the doctor share leaves of Amount, with no clamping, so a fixed
        // share larger than Amount yields a negative center amount.
        var centerAmount = doneService.Amount - doctorPaymentAmount;

        return new()
        {
            DoctorId = paymentSettings.DoctorId,
            DoctorName = doneService.Doctor?.FullName ?? "",
            ServiceCost = doneService.Amount,
            DoctorDiscount = doneService.DoctorDiscount,
            DoctorShareAmount = doctorPaymentAmount,
            CenterShareAmount = centerAmount
        };
    }

    /// <summary>
    /// Picks one of six formulas. For ExclusiveDoctorServices, a positive ReferringDoctorPercentage
    /// on the service selects the service's referring values; zero or less selects the setting's
    /// ExternalServices values. Every other setting type uses Percentage or FixedAmount, and in
    /// each case SalaryType chooses between the percentage and the fixed value.
    /// </summary>
    private long CalculateDoctorShare(DoctorSalarySettings paymentSettings, DoctorDoneService doneService)
    {
        if (paymentSettings.DoctorSalarySettingType == DoctorSalarySettingType.ExclusiveDoctorServices)
        {
            if (doneService.ReferringDoctorPercentage > 0)
            {
                if (paymentSettings.SalaryType == DoctorSalaryType.PercentageBased)
                {
                    // Dividing by the decimal 100m keeps the fraction until the cast to long
                    // truncates it toward zero. For example, Amount 1,234,567 at 15 gives
                    // 185,185.05, which is returned as 185,185.
                    var amount = (long)((doneService.Amount * doneService.ReferringDoctorPercentage) / 100m);
                    return amount;
                }
                else
                {
                    // In the fixed case the service's ReferringDoctorAmount is returned as it is,
                    // even though a positive percentage is what selected this branch.
                    var amount = (long)doneService.ReferringDoctorAmount;;
                    return amount;
                }
            }
            else
            {
                if (paymentSettings.SalaryType == DoctorSalaryType.PercentageBased)
                {
                    var amount = (long)((doneService.Amount * paymentSettings.ExternalServicesPercentage) / 100m);
                    return amount;
                }
                else
                {
                    var amount = (long)paymentSettings.ExternalServicesFixed;
                    return amount;
                }

            }
        }
        else
        {
            if (paymentSettings.SalaryType == DoctorSalaryType.PercentageBased)
            {
                var amount = (long)((doneService.Amount * paymentSettings.Percentage) / 100m);
                return amount;
            }
            else
            {
                var amount = (long)paymentSettings.FixedAmount;
                return amount;
            }
        }
    }

    /// <summary>
    /// Summarizes one day's appointments in one clinic, optionally for one doctor. Rows are grouped
    /// by document, amount, discount and both shares, so three appointments sharing all five values
    /// come back as one entry with Count 3. serviceSalaryType is the same for the whole query and
    /// sits in the key only so it is copied onto every result.
    /// </summary>
    public async Task<List<AppointmentCountDiscountDto>> GetDoctorAmount(int? doctorId, DateOnly dateValue,
        ServiceSalaryType serviceSalaryType,
        int clinicId)
    {
        return await _context.DoctorAppointments
            .Where(d => d.ReceptionDate == dateValue && d.ClinicId == clinicId)
            .WhereIf(doctorId != null, d => d.DoctorId == doctorId)
            .GroupBy(d => new { d.DOcument, d.Amount, d.Discount, d.DoctorShare, d.OfficeShare, serviceSalaryType })
            .Select(d => new AppointmentCountDiscountDto()
            {
                Money = d.Key.Amount,
                Count = d.Count(),
                Discount = d.Key.Discount,
                Document = d.Key.DOcument,
                CenterAmount = d.Key.OfficeShare,
                DoctorAmount = d.Key.DoctorShare,
                ServiceSalaryType = d.Key.serviceSalaryType
            }).ToListAsync();
    }

    /// <summary>
    /// Same grouping as GetDoctorAmount, but over done services filtered by WorkDate, using the
    /// done-service amount, discount and share columns.
    /// </summary>
    public async Task<List<AppointmentCountDiscountDto>> GetDoctorDoneServiceAmount(int? doctorId, DateOnly dateValue,
        ServiceSalaryType serviceSalaryType,
        int clinicId)
    {
       return await _context.DoctorDoneServices
            .Where(d => d.WorkDate == dateValue && d.ClinicId == clinicId)
            .WhereIf(doctorId != null, d => d.DoctorId == doctorId)
            .GroupBy(d => new
            {
                d.DocumentCode,
                d.Amount,
                d.DoctorDiscount,
                d.DoctorShareAmount,
                d.OfficeShareAmount,
                serviceSalaryType
            })
            .Select(g => new AppointmentCountDiscountDto()
            {
                Money = g.Key.Amount,
                Count = g.Count(),
                Discount = g.Key.DoctorDiscount,
                Document = g.Key.DocumentCode,
                CenterAmount = g.Key.OfficeShareAmount,
                DoctorAmount = g.Key.DoctorShareAmount,
                ServiceSalaryType = g.Key.serviceSalaryType
            }).ToListAsync();

       
    }


    #endregion
}

public class DoctorDoneServiceAmount
{
    public long ServiceCost { get; set; }
    public long DoctorDiscount { get; set; }
    public long DoctorShareAmount { get; set; }
    public long CenterShareAmount { get; set; }
    public int ReceptionCount { get; set; }
    public int PatientCount { get; set; }
}
