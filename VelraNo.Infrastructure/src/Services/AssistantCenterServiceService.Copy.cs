/*
 * Copies each chosen assistant center service to each chosen assistant. The copy keeps the
 * source's service detail, clinic, office and financial terms. For every source and target pair,
 * the source must exist, the target must be a user of assistant type, and the target must not
 * already hold that detail for that clinic and office. New rows are only queued in the loop and
 * are written by one SaveChangesAsync at the end. Any BadRequestException thrown earlier stops the
 * method before that save.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities;
using VelraNo.Application.Helpers;
using VelraNo.Application.Exceptions;

using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Responses.Doctor;
using System.IO.Compression;
using DNTPersianUtils.Core;
using VelraNo.Domain.Common;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantCenterServiceService : IAssistantCenterServiceService, IScopedDependency
{
    public async Task CopyAssistantCenterServicesAsync(CopyAssistantServiceDto copyAssistantServiceDto)
    {
        Ensure.ArgumentNotNull(copyAssistantServiceDto, nameof(copyAssistantServiceDto));

        foreach (var assistantCenterServiceId in copyAssistantServiceDto.AssistantCenterServiceIds)
        {
            // The source is only read for its values, so it is not tracked. ServiceDetail is
            // included because its Title is used in the duplicate message.
            var asService = await _context.AssistantCenterServices.AsNoTracking().Include(x => x.ServiceDetail)
                .FirstOrDefaultAsync(x => x.Id == assistantCenterServiceId);

            if (asService == null)
            {
                throw new BadRequestException($"خدمت دستیار با کد {assistantCenterServiceId} یافت نشد");
            }

            // AnyAsync queries the database and does not see rows added earlier in this loop.
            // Distinct keeps a repeated assistant id from queuing the same copy twice.
            foreach (var asId in copyAssistantServiceDto.AssistantIds.Distinct())
            {

                // Only the name is projected, because it is needed just for the duplicate error
                // text.
                var assistant = await _context.Users
                    .Where(x => x.Id == asId && x.UserTypes.Any(c => c.UserTypeId == AppUserType.Assistant))
                    .Select(x => new { x.FirstName, x.LastName }).FirstOrDefaultAsync();

                if (assistant == null)
                {
                    throw new BadRequestException($"اطلاعات دستیار با کد {asId} یافت نشد");
                }

                // A duplicate is a row matching assistant, service detail, clinic and office.
                var any = await _context.AssistantCenterServices.AnyAsync(x =>
                    x.AssistantId == asId && x.ServiceDetailId == asService.ServiceDetailId &&
                    x.ClinicId == asService.ClinicId && x.OfficeId == asService.OfficeId);

                if (any)
                {
                    throw new BadRequestException(
                        $" خدمت {asService.ServiceDetail.Title} قبلا برای  دستیار  {assistant.FirstName} {assistant.LastName} به ثبت رسیده است");
                }

                // The new row gets a new Id and the target AssistantId. All other copied fields
                // come from the source.
                _context.AssistantCenterServices.Add(new AssistantCenterService()
                {
                    AssistantId = asId,
                    ClinicId = asService.ClinicId,
                    OfficeId = asService.OfficeId,
                    AssistantFinancialAmount = asService.AssistantFinancialAmount,
                    AssistantFinancialPercent = asService.AssistantFinancialPercent,
                    PaymentMethod = asService.PaymentMethod,
                    ServiceDetailId = asService.ServiceDetailId,
                    HolidayAssistantFinancialAmount = asService.HolidayAssistantFinancialAmount,
                    HolidayAssistantFinancialPercent = asService.HolidayAssistantFinancialPercent,
                    CalculationBasisPercent = asService.CalculationBasisPercent
                });
            }

        }

        // One save for the whole batch.
        await _context.SaveChangesAsync();
    }
}
