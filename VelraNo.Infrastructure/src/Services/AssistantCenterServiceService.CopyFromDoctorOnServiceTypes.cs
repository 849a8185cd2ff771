/*
 * Creates the links that let an assistant be paid for center services, either by copying them in
 * bulk or by adding them from an explicit list. CopyFromDoctorToAssistant reads the assistant's
 * clinic and office, finds the matching center service type rows, and for each requested service
 * detail adds one fixed-amount row per matching row, priced from the current nurse rate.
 * AddAssistantCenterService checks the assistant and every requested item first, then adds them
 * all. Both methods only stage rows on the shared _context and save them with a single
 * SaveChangesAsync at the end.
 */
using DNTCommon.Web.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System.Data;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantCenterServiceService : IAssistantCenterServiceService, IScopedDependency
{
    /// <summary>
    /// Each new row is staged with its default cost as a fixed amount. If any row fails validation,
    /// the method throws before SaveChangesAsync, so none of the rows staged in this call are saved
    /// by it.
    /// </summary>
    [UseTransaction]
    public async Task CopyFromDoctorToAssistant(CopyAssistantServiceDto copyAssistantServiceDto)
    {
        // SingleAsync throws if no user, or more than one user, has the given id.
        var assistant = await _context.Users.SingleAsync(t => t.Id == copyAssistantServiceDto.AssistantId);

        // The query is deferred. It runs at the inner loop, once for each service detail id.
        var centerServices = _context.CenterServiceTypes.AsNoTracking();
        // A row matches through either side. A row with the assistant's clinic is included even
        // when its office differs, and the reverse also holds.
        centerServices = centerServices.Where(x =>
            x.ClinicId == assistant.RelatedSystemCenterId ||
            x.OfficeId == assistant.RelatedOfficeCenterId);

        // A service detail id equal to 1 is skipped and gets no rows.
        foreach (var item in copyAssistantServiceDto.ServiceDetailIds.Where(x => x.Equals(1) == false))
        {
            // This looks for the latest nurse row for this performance type valid from today or
            // earlier, and falls back to the latest general nurse row valid from today or earlier.
            var serviceType = await _context.ServicesAssistantTypePerformanceTypes.AsNoTracking()
                .Where(x => x.AssistantType == AssistantType.nurse)
                .Where(x => x.PerformanceType == (PerformanceType4)item)
                .Where(x => x.ValidFromTimeStamp.Date <= DateTime.Now.Date)
                .OrderByDescending(x => x.ValidFromTimeStamp)
                .Select(x => x.ServicesAssistantType)
                .FirstOrDefaultAsync() ??
            await _context.ServicesAssistantTypes.AsNoTracking()
                .Where(x => x.AssistantType == AssistantType.nurse)
                .Where(x => x.ValidFromTimeStamp.Date <= DateTime.Now.Date)
                .OrderByDescending(x => x.ValidFromTimeStamp)
                .FirstOrDefaultAsync();


            // Each matching center service type row produces its own row for this service detail.
            // For example, 2 requested ids and 3 matching rows give up to 6 new rows.
            foreach (var centerService in await centerServices.ToListAsync())
            {
                var copyAssistantCenterService = new AssistantCenterService()
                {
                    AssistantId = copyAssistantServiceDto.AssistantId,
                    DoctorId = copyAssistantServiceDto.DoctorId,
                    ServiceDetailId = item,
                    IsReceiveInCenter = copyAssistantServiceDto.ReceiveOfficeId == (int)ReceiveType.Center,
                    ReceiveOfficeId = copyAssistantServiceDto.ReceiveOfficeId,
                    ToothDependant = false,
                    PaymentMethod = CenterServicePaymentMethodForAssistant.Fixed,
                    AssistantFinancialPercent = null,
                    AssistantFinancialAmount = serviceType.DefaultCost,
                    ClinicId = centerService.ClinicId,
                    OfficeId = centerService.OfficeId,
                };

                // Rows that already exist with the same assistant, doctor, service detail, receive
                // flag, clinic and office are skipped instead of raising an error. The query reads
                // the database, so rows staged earlier in this call are not included.
                if (await _context.AssistantCenterServices.AnyAsync(x => x.AssistantId == copyAssistantCenterService.AssistantId
                                                                    && x.DoctorId == copyAssistantCenterService.DoctorId
                                                                    && x.ServiceDetailId == copyAssistantCenterService.ServiceDetailId
                                                                    && x.IsReceiveInCenter == copyAssistantCenterService.IsReceiveInCenter
                                                                    && x.ClinicId == copyAssistantCenterService.ClinicId
                                                                    && x.OfficeId == copyAssistantCenterService.OfficeId))
                    continue;

                // er stays null unless the amount or percent needed by the chosen payment method
                // is reported as unset, and only then is the copy aborted.
                string er = null!;
                if (copyAssistantCenterService.PaymentMethod == CenterServicePaymentMethodForAssistant.Percent)
                {
                    if (copyAssistantCenterService.AssistantFinancialPercent.IsNullPercent())
                        er = "در صورت فیکس نبودن درصد دستیار باید درصد به عنوان پیش فرض مشخص گردد تا قابل تغییر باشد";
                }
                else if (copyAssistantCenterService.PaymentMethod == CenterServicePaymentMethodForAssistant.Fixed)
                {
                    if (copyAssistantCenterService.AssistantFinancialAmount.IsNullAmount())
                        er = "در صورت فیکس بودن مبلغ دستیار باید مبلغ به عنوان پیش فرض مشخص گردد تا قابل تغییر باشد";
                }

                if (!string.IsNullOrWhiteSpace(er))
                {
                    // This lookup only supplies the service name and code for the error message.
                    // Null-conditional access keeps the message buildable when no row is found.
                    var assistantCenterService = await _context.CenterServiceTypes.Where(x => x.Id == item).Select(x => new
                    {
                        x.ServiceName,
                        x.ServiceCode
                    }).FirstOrDefaultAsync();

                    // The message states whether the row belongs to an office or a center, based
                    // on whether OfficeId is set, and appends the specific reason from er on a new
                    // line.
                    throw new InvalidOperationException($"در فرایند رونوشت خدمات دکتر برای دستیار خدمت {(assistantCenterService?.ServiceName + "-" + assistantCenterService?.ServiceCode)} در این {(copyAssistantCenterService.OfficeId != null ? "مطب" : "مرکز")} برای دستیار در ابتدا برای دسترسی به رونوشت و ارجاع به دستیار فیلد های ضروری تکمیل گردد" + Environment.NewLine + er);
                }

                await _context.AssistantCenterServices.AddAsync(copyAssistantCenterService);
            }
        }

        // One save covers every row staged across both loops.
        await _context.SaveChangesAsync();
    }




    /// <summary>
    /// Every item is checked before any row is staged. The first failing item throws a
    /// BadRequestException, and nothing from the request is added.
    /// </summary>
    [UseTransaction]
    public async Task AddAssistantCenterService(AddAssistantCenterServiceDto addAssistantCenterServiceDto)
    {
        Ensure.ArgumentNotNull(addAssistantCenterServiceDto, nameof(addAssistantCenterServiceDto));

        // AllAsync is true when no user both has this id and has the AssistantDoctor user type.
        // For example, if user 7 exists but has only other types, every row passes the predicate
        // and the request is rejected.
        if (await _context.Users.AllAsync(x => x.Id != addAssistantCenterServiceDto.AssistantId || x.UserTypes.All(t => t.UserTypeId != (byte)UserTypes.AssistantDoctor)))
            throw new BadRequestException("کد دستیار صحیح نمی باشد");

        // A null list or an empty list is rejected alike.
        if (addAssistantCenterServiceDto.CenterServices?.Any() != true)
            throw new BadRequestException("لیست خدمات نمی تواند خالی باشد");

        foreach (var item in addAssistantCenterServiceDto.CenterServices)
        {
            // The service detail must already be configured for this exact clinic and office pair.
            // Only the existence of such a row matters.
            var centerServiceType = await _context.CenterServiceDetails.AsNoTracking()
                .Where(x => x.ServiceDetailId == item.ServiceDetailId
                            && x.ClinicId == addAssistantCenterServiceDto.ClinicId
                            && x.OfficeId == addAssistantCenterServiceDto.OfficeId)
                .Select(x => new { x.Id })
                .FirstOrDefaultAsync();

            if (centerServiceType == null)
                throw new BadRequestException($"کد خدمت مرکز {item.ServiceDetailId} صحیح نمی باشد");

            // The item is normalised in place so that only the field for its payment method keeps
            // a value. Percent clears the amount, and any other method requires an amount and
            // clears the percent. The mapping below reads these mutated values.
            if (item.PaymentMethod == CenterServicePaymentMethodForProvider.Percent)
            {
                if (item.AssistantFinancialPercent == null)
                    throw new BadRequestException("درصد سهم دستیار مشخص نشده است");

                item.AssistantFinancialAmount = null;
            }
            else
            {
                if (item.AssistantFinancialAmount == null)
                    throw new BadRequestException("مبلغ سهم دستیار مشخص نشده است");

                item.AssistantFinancialPercent = null;
            }

            // The duplicate check ignores DoctorId, so the same service cannot be added twice for
            // one assistant at one clinic and office, even under different doctors.
            if (await _context.AssistantCenterServices.AnyAsync(x => x.AssistantId == addAssistantCenterServiceDto.AssistantId
                                                                && x.ServiceDetailId == item.ServiceDetailId
                                                                && x.ClinicId == addAssistantCenterServiceDto.ClinicId
                                                                && x.OfficeId == addAssistantCenterServiceDto.OfficeId))
                throw new BadRequestException($"کد خدمت {item.ServiceDetailId} قبلا برای این دستیار به ثبت رسیده است");
        }

        // Assistant, doctor, clinic and office come from the request. The provider payment method
        // is converted to the stored enum by the extension method.
        await _context.AssistantCenterServices.AddRangeAsync(addAssistantCenterServiceDto.CenterServices.Select(addAssistantCenterService => new AssistantCenterService
        {
            AssistantId = addAssistantCenterServiceDto.AssistantId,
            DoctorId = addAssistantCenterServiceDto.DoctorId,
            ServiceDetailId = addAssistantCenterService.ServiceDetailId,
            IsReceiveInCenter = addAssistantCenterService.IsReceiveInCenter,
            ReceiveOfficeId = addAssistantCenterService.ReceiveOfficeId,
            ToothDependant = addAssistantCenterService.ToothDependant,
            PaymentMethod = addAssistantCenterService.PaymentMethod.ToCenterServicePaymentMethodFromCenterServicePaymentMethodForProvider(),
            AssistantFinancialPercent = addAssistantCenterService.AssistantFinancialPercent,
            AssistantFinancialAmount = addAssistantCenterService.AssistantFinancialAmount,
            ClinicId = addAssistantCenterServiceDto.ClinicId,
            OfficeId = addAssistantCenterServiceDto.OfficeId,
        }));
        // A single save persists the whole batch.
        await _context.SaveChangesAsync();
    }
}
