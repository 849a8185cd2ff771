/*
 * Turns an uploaded Excel sheet of monthly work time into per-role work-time DTOs for the current
 * center. Each data row's personnel code is looked up as a doctor, then an assistant, then a
 * secretary, and the first match decides which list gets the row. The lookup methods report "not
 * found" by throwing BadRequestException, which the import catches so it can try the next role,
 * and a row that matches no role is skipped. The three lists are then copied as arrays into a
 * RegisterWorkTimeRequest for the given year and month. A private helper works out a secretary's
 * tax and insurance from their monthly receipt.
 */
#nullable enable
using System.Linq.Expressions;
using AutoMapper;
using DNTCommon.Web.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.Salary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;


namespace VelraNo.Infrastructure.Services;
public partial class SalaryService : ISalaryService, IScopedDependency
{
    #region Calculate Secretary TaxInsurance

    /// <summary>
    /// Only receipt items flagged IsBenefit or IsMonthlyWork count toward the base, and the
    /// percentages are whole percents, so they are divided by 100. For example, a base of
    /// 10,000,000 with tax 10 and insurance 7 gives 1,000,000 and 700,000, each then passed through
    /// ToRoundMoney.
    /// </summary>
    private async Task<(long tax, long insurance)>
        CalcSecretaryTIAsync(int secretaryId, int year, int month, decimal taxPercentage, decimal insurancePercentage)
    {
        var receipt = await _secretarySalaryService.GetReceiptAsync(secretaryId, year, month);
        var totalPayment = receipt.Items.Where(x => x.IsBenefit || x.IsMonthlyWork).Sum(x => x.Amount);

        // A zero or negative base returns (0, 0) directly, so rounding never runs and no negative
        // tax or insurance can come out.
        if (totalPayment <= decimal.Zero)
        {
            return (0, 0);
        }

        var tax = (totalPayment * taxPercentage / 100).ToRoundMoney();
        var insurance = (totalPayment * insurancePercentage / 100).ToRoundMoney();

        return (tax, insurance);
    }


    #endregion

    /// <summary>
    /// A null or zero-length upload throws ArgumentException, and a workbook with no worksheet
    /// throws a plain Exception.
    /// </summary>
    public async Task<string> ImportSalaryFromExcelAsync(IFormFile excelFile, int year, int month)
    {
        if (excelFile == null || excelFile.Length == 0)
            throw new ArgumentException("فایل نامعتبر است.");

        // The whole upload is buffered in memory before the package is opened from it.
        using var stream = new MemoryStream();
        await excelFile.CopyToAsync(stream);

        using var package = new OfficeOpenXml.ExcelPackage(stream);
        // Only the first worksheet is read, and any others in the workbook are ignored.
        var worksheet = package.Workbook.Worksheets.FirstOrDefault();
        if (worksheet == null)
            throw new Exception("Worksheet یافت نشد.");

        int count = 0;

        // Data rows start at row 9, so the rows above it are never read.
        int startRow = 9;

        var registerWorkTimeRequest = new RegisterWorkTimeRequest
        {
            Year = year,
            Month = month
        };

        List<DoctorWorkTimeDto>? doctorWorkTimeList = [];
        List<AssistantWorkTimeDto>? assistantWorkTimeList = [];
        List<SecretaryWorkTimeDto>? secretaryWorkTimeList = [];




        // The loop ends at the first row whose column 2 is empty, so a blank row in the middle
        // stops the import and every row below it is ignored.
        for (int row = startRow; worksheet.Cells[row, 2].Value != null; row++)
        {
            // Text is the cell's displayed text, and a null result is passed to the lookups
            // unchanged.
            var personCode = worksheet.Cells[row, 29].Text?.Trim();
            SingleDoctorResponse? getDoctorTask = null;
            AssistantDetail? getAssistantTask = null;
            SecretaryDepartment? getSecretaryTask = null;
            // A doctor match wins, so that code is never checked as an assistant or secretary.
            // Only BadRequestException is swallowed, and any other failure, such as a database
            // error, aborts the whole import.
            try { getDoctorTask = await GetDoctorByPersonCodeAsync(personCode); }
            catch (BadRequestException) { }
            if (getDoctorTask is null)
            {
                try { getAssistantTask = await GetAssistantByPersonCodeAsync(personCode); }
                catch (BadRequestException) { }
            }
            if (getDoctorTask is null && getAssistantTask is null)
            {
                try { getSecretaryTask = await GetSecretaryByPersonCodeAsync(personCode); }
                catch (BadRequestException) { }
            }


            // A null cell text gives 0 days.
            var days = worksheet.Cells[row, 3].Text?.Trim().ToInt() ?? 0;
            var regularOverTime = (worksheet.Cells[row, 28].Text ?? "").Trim().ToTimeDecimal();
            var holiday = (worksheet.Cells[row, 16].Text ?? "").Trim().ToTimeDecimal();
            var nightShifts = (worksheet.Cells[row, 8].Text ?? "").Trim().ToTimeDecimal();
            // Columns 28, 16, 8 and 7 give regular overtime, holiday, night-shift hours and the
            // value that goes into the doctor's HolidayHour.
            var eyeWork = (worksheet.Cells[row, 7].Text ?? "").Trim().ToTimeDecimal();





            // Shift counts are left at their default of zero, and only the doctor DTO carries the
            // night and column-7 hours.
            if (getDoctorTask is not null)
            {
                var dto = new DoctorWorkTimeDto(
                 getDoctorTask.Id,
                 days,
                 regularOverTime,
                 holiday,
                 new WorkedShiftCountDto
                 {
                     MorningShiftCount = default,
                     EveningShiftCount = default,
                     NightShiftCount = default,
                     NightShiftHour = nightShifts,
                     HolidayHour = eyeWork

                 });

                doctorWorkTimeList.Add(dto);
            }

            else if (getAssistantTask is not null)
            {
                // The DTO uses the AssistantId of the matched detail row.
                var dto = new AssistantWorkTimeDto(
                 getAssistantTask.AssistantId,
                 days,
                 regularOverTime,
                 holiday,
                 new WorkedShiftCountDto
                 {
                     MorningShiftCount = default,
                     EveningShiftCount = default,
                     NightShiftCount = default
                 });

                assistantWorkTimeList.Add(dto);
            }


            else if (getSecretaryTask is not null)
            {
                // The DTO uses the SecretaryId from the secretary-department link.
                var dto = new SecretaryWorkTimeDto(
                 getSecretaryTask.SecretaryId,
                 days,
                 regularOverTime,
                 holiday,
                 new WorkedShiftCountDto
                 {
                     MorningShiftCount = default,
                     EveningShiftCount = default,
                     NightShiftCount = default
                 });

                secretaryWorkTimeList.Add(dto);
            }

        }

        registerWorkTimeRequest.DoctorWorkTimes = doctorWorkTimeList.ToArray();
        registerWorkTimeRequest.AssistantWorkTimes = assistantWorkTimeList.ToArray();
        registerWorkTimeRequest.SecretaryWorkTimes = secretaryWorkTimeList.ToArray();

        return "اطلاعات کارکرد  " + count + " پزشک  اضافه شدند";
    }



    /// <summary>
    /// Searches DoctorCenterInfos limited to the current center by FilterCenter, and if a code
    /// appears twice only the first match is used. After mapping, Id is overwritten with DoctorId,
    /// so callers always get the doctor's id whatever the mapping set.
    /// </summary>
    public async Task<SingleDoctorResponse> GetDoctorByPersonCodeAsync(string personCode)
    {
        var centerInfo = _centerService.GetCenterId();

        var mainDoctor = await _context.DoctorCenterInfos
            .AsNoTracking()      // ✅ فقط خواندن
            .AsSplitQuery()
            .Include(x => x.Doctor)      // ✅ Eager loading
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.PersonnelNumber == personCode);

        if (mainDoctor == null)
        {
            throw new BadRequestException("پزشک مورد نظر یافت نشد");
        }

        var result =
            _mapper.Map<SingleDoctorResponse>(mainDoctor);
        result.Id = mainDoctor.DoctorId;
        return result;
    }

    /// <summary>
    /// Although the return type is nullable, a missing match throws instead of returning null.
    /// </summary>
    public async Task<AssistantDetail?> GetAssistantByPersonCodeAsync(string personCode)
    {
        var centerInfo = _centerService.GetCenterId();

        var mainAssistant = await _context.AssistantDetails
            .AsNoTracking()      // ✅ فقط خواندن
            .AsSplitQuery()
            .Include(x => x.Assistant)      // ✅ Eager loading
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.PersonnelNumber == personCode);

        if (mainAssistant == null)
        {
            throw new BadRequestException("دستیار مورد نظر یافت نشد");
        }

        return mainAssistant;
    }



    /// <summary>
    /// The center filter here is written inline, so the secretary's Department must match both the
    /// OfficeId and the ClinicId of the current center.
    /// </summary>
    public async Task<SecretaryDepartment?> GetSecretaryByPersonCodeAsync(string personCode)
    {
        var centerInfo = _centerService.GetCenterId();

        var mainSecretary = await _context.SecretaryDepartments
            .AsNoTracking()      // ✅ فقط خواندن
            .AsSplitQuery()
            .Include(x => x.Secretary)      // ✅ Eager loading
            .Include(x => x.Department)      // ✅ Eager loading
            .FirstOrDefaultAsync
            (x => x.PersonnelNumber == personCode
             && x.Department.OfficeId == centerInfo.OfficeId
             && x.Department.ClinicId == centerInfo.ClinicId);

        if (mainSecretary == null)
        {
            throw new BadRequestException("منشی مورد نظر یافت نشد");
        }

        return mainSecretary;
    }

}
