/*
 * Gives reservations a short public code and texts the patient a prepayment link built from it.
 * GetUniqueIdAsync draws codes until one is unused in DoctorReserveTimes. SendPrePaidSmsAsync
 * later finds a reservation by that code within the current center and sends the link by SMS only
 * when a prepaid amount is due.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using DNTCommon.Web.Core;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using Constants = VelraNo.Shared.Constants;

namespace VelraNo.Infrastructure.Services;

public partial class ReserveTimeService : IReserveTimeService, IScopedDependency {
    /// <summary>
    /// Each try keeps the first 5 hex digits of a GUID in upper case, so there are 16^5 = 1,048,576
    /// possible codes. Up to 101 tries are made, and the throw fires only when the 101st try (i =
    /// 100) also collides.
    /// </summary>
    public async Task<string> GetUniqueIdAsync() {
        var uniqId = string.Empty;
        for (var i = 0; i <= 100; i++) {
            uniqId = Guid.NewGuid().ToString("N").ToUpper().Substring(0, 5);
            if (!(await _context.DoctorReserveTimes.AnyAsync(x => x.UniqueId == uniqId))) {
                break;
            }

            if (i == 100) {
                throw new BadRequestException("cannot generate reception unique id");
            }
        }

        return uniqId;
    }

    public async Task SendPrePaidSmsAsync(string uniqueId) {
        var centerInfo = _centerService.GetCenterId();

        var reserveTimeInfo = await _context.DoctorReserveTimes
            .FilterCenter(centerInfo)
            .Where(x => x.UniqueId == uniqueId)
            .Select(x => new {
                x.UniqueId,
                x.PrepaidAmount,
                PatientMobile = x.Patient.SmsPhone
            })
            .FirstOrDefaultAsync();
        if (reserveTimeInfo == null) {
            throw new BadRequestException("اطلاعات نوبت یافت نشد");
        }

        // A zero or negative prepaid amount means nothing is owed, so the method returns without
        // sending an SMS or raising an error.
        if (reserveTimeInfo.PrepaidAmount <= 0) {
            return;
        }

        // The link is the host address, then /DRP/, then the reservation code; for example, a code
        // 3F9A1 gives {host}/DRP/3F9A1.
        var prepaidUrl = $"{_hostService.GetHostAddress()}/DRP/{reserveTimeInfo.UniqueId}";
        var centerName = await _centerService.GetCenterName(centerInfo);
        var text = Constants.SmsBuilder.BuildReserveTimePrePaidText(new Constants.SmsBuilder.BuildReserveTimePrePaidTextParams(prepaidUrl, centerName));

        await _smsService.SendSimpleAsync(new SimpleSmsDto {
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId,
            Mobiles = new[] { reserveTimeInfo.PatientMobile },
            Text = text
        }, true);
    }
}
