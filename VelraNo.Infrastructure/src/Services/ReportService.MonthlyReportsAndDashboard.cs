/*
 * Builds report data for the current user's clinic and office. It produces monthly doctor and
 * assistant work reports, a filtered query of reception payments for bank reports, today's
 * dashboard counters, and a small user mapping. Each query is limited to the clinic and office
 * that _centerService.GetCenterId() returns. Before delegating to a report builder, the monthly
 * methods check access, require a logged-in user and check a center setting. The dashboard joins
 * today's service shares to live, visited receptions and then reads three single-row aggregates
 * one after another.
 */
using System;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AsssistantSalary;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using System.Linq;
using VelraNo.Application.DTOs.Responses.Report;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{

    /// <summary>
    /// Returns an empty response when no user is logged in. The user id only acts as that gate and
    /// is not passed on, so the report is built from the parameters alone. The colleague-payment
    /// setting check is awaited before the builder is called.
    /// </summary>
    public async Task<GetDoctorMonthlyWorkReportResponse> GetDoctorMonthlyReportAsync(GetDoctorSalaryParams parameters)
    {
        EnsureValidAccess();

        var doctorIdValue = GetCurrentUserId();

        if (doctorIdValue == null)
            return new GetDoctorMonthlyWorkReportResponse();

        var userCenter = _centerService.GetCenterId();

        await EnsureToggleActiveAsync(userCenter, SettingKeys.Settings_PaymentToColleagues_Activation_Calculations_IsActive);

        return await GetDoctorMonthlyWorkReportAsync(parameters);
    }

    /// <summary>
    /// Uses the same gate as the doctor report, but checks the assistant performance report setting
    /// before calling the assistant builder.
    /// </summary>
    public async Task<GetAssistantMonthlyWorkReportResponse> GetAssistantMonthlyReportAsync(GetAssistantSalaryParams parameters)
    {
        EnsureValidAccess();

        var assistantIdValue = GetCurrentUserId();

        if (assistantIdValue == null)
            return new GetAssistantMonthlyWorkReportResponse();

        var currentUserCenter = _centerService.GetCenterId();

        await EnsureToggleActiveAsync(currentUserCenter, SettingKeys.ActiveAssistantPerformanceReport);

        return await GetAssistantMonthlyWorkReportAsync(parameters);
    }

    /// <summary>
    /// Returns a deferred query rather than results, so callers can page or aggregate on top of it.
    /// Each optional filter narrows the payments whose reception belongs to the current clinic and
    /// office. A null or empty list leaves that dimension unfiltered.
    /// </summary>
    private IQueryable<ReceptionPayment> GetBanksReportQuery(GetBankReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        var queryBanksPayments = _context.ReceptionPayments
            .Include(x => x.Bank)
            .Include(x => x.Reception).ThenInclude(x => x.Doctor).ThenInclude(x => x.User)
            .Include(x => x.Reception).ThenInclude(x => x.Assistant)
            .Include(x => x.Reception).ThenInclude(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Reception).ThenInclude(x => x.Creator)
            .Where(x =>
                x.Reception.ClinicId == centerInfo.ClinicId
                && x.Reception.OfficeId == centerInfo.OfficeId);

        // Tests the reception's IsDelete, not the payment's. A null value keeps both deleted and
        // live receptions.
        if (request.IsDelete != null)
        {
            queryBanksPayments = queryBanksPayments.Where(x => x.Reception.IsDelete == request.IsDelete.Value);
        }

        // Filter By bank account
        if (request.BankIds?.Any() == true && request.BankIds.All(bid => bid != -1))
        {
            // Runs only when the list has no -1, and keeps payments whose BankId is one of the
            // listed ids.
            queryBanksPayments = queryBanksPayments.Where(x => request.BankIds.Any(bId => bId == x.BankId));
        }
        else if (request.BankIds?.Any(bid => bid == -1) == true)
        {
            // A -1 entry also admits payments with no bank. For BankIds [-1, 3], payments with
            // BankId null or 3 pass.
            queryBanksPayments = queryBanksPayments.Where(x => x.BankId == null || request.BankIds.Any(bId => bId == x.BankId));
        }

        // Filter By date
        if (request.DateFilterType != null)
        {
            // ReceptionDate filters on the reception's date. PayDate and every other value filter
            // on the payment's own date, using the range carried by request.
            queryBanksPayments = request.DateFilterType switch
            {
                ReceptionDateFilterType.ReceptionDate => queryBanksPayments.FilterByDateTime(request, s => s.Reception.ReceptionDate),
                ReceptionDateFilterType.PayDate => queryBanksPayments.FilterByDateTime(request, s => s.PayDate),
                _ => queryBanksPayments.FilterByDateTime(request, s => s.PayDate)
            };
        }

        // Filter By doctors
        if (request.DoctorIds?.Any() == true)
        {
            // A payment matches when any done service on its reception has a listed doctor among
            // its service users, so one payment can match several doctors.
            queryBanksPayments = queryBanksPayments.Where(x => x.Reception.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.DoctorId != null && request.DoctorIds.Contains(u.DoctorId.Value))));
        }

        // Filter By assistants
        if (request.AssistantIds?.Any() == true)
        {
            // Works like the doctor filter. When both filters are set, both must hold, possibly on
            // different services.
            queryBanksPayments = queryBanksPayments.Where(x => x.Reception.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.AssistantId != null && request.AssistantIds.Contains(u.AssistantId.Value))));
        }

        // Filter By creator of payment
        if (request.CreatorIds?.Any() == true)
        {
            queryBanksPayments = queryBanksPayments.Where(x => x.CreatorId != null
                && request.CreatorIds.Contains(x.CreatorId.Value));
        }

        // Filter By department of receptions
        if (request.DepartmentIds?.Any() == true)
        {
            queryBanksPayments = queryBanksPayments.Where(x => x.Reception.DepartmentId != null
                && request.DepartmentIds.Contains(x.Reception.DepartmentId.Value));
        }

        return queryBanksPayments;
    }

    /// <summary>
    /// The queries below are only composed here. They run at the three SingleOrDefaultAsync calls
    /// near the end.
    /// </summary>
    public async Task<GetDashboardAdminStatsDto> GetDashboardAdminStatsAsync()
    {
        EnsureValidAccess();

        var currentCenter = _centerService.GetCenterId();

        var queryReceptionToday = _context.Receptions
            .AsNoTracking()
            .FilterCenter(_centerService.GetCenterId())
            .Where(x => x.ClinicId == currentCenter.ClinicId && x.OfficeId == currentCenter.OfficeId)
            .Where(x => x.ReceptionDate.Date == DateTime.Today.Date)
            .Select(x => new
            {
                x.Id,
                x.ReceptionDate,
                x.StatusId,
                x.IsVisited,
                x.IsDelete
            });

        // Rows with a DoctorId count as doctor rows and all others as assistant rows. A missing
        // share counts as 0, and a service with a DeliveredAt time counts as delivered.
        var queryDoneServiceUsersToday = _context.DoneServiceUsers
            .AsNoTracking()
            .FilterCenter(_centerService.GetCenterId())
            .Include(x => x.DoneService).ThenInclude(x => x.Reception)
            .Where(x => x.DoneService.Reception.ClinicId == currentCenter.ClinicId && x.DoneService.Reception.OfficeId == currentCenter.OfficeId)
            .Where(x => x.DoneService.Reception.ReceptionDate.Date == DateTime.Today.Date)
            .Select(x => new
            {
                x.Id,
                x.DoneService.ReceptionId,
                Type = x.DoctorId != null ? DoneServiceUserType.Doctor : DoneServiceUserType.Assistant,
                Share = x.UserShareAmount ?? 0,
                DeliveryStatus = x.DoneService.DeliveredAt != null ? DoneServiceUserDeliveryStatus.Delivery : DoneServiceUserDeliveryStatus.InComplete
            });

        // Only services of receptions that are live and visited today are counted, so cancelled,
        // waiting or deleted receptions add nothing to service or salary figures.
        var queryDoneServicesTodayJoin = queryDoneServiceUsersToday.Join(
            queryReceptionToday.Where(x => !x.IsDelete && x.IsVisited),
            userService => userService.ReceptionId,
            reception => reception.Id,
            (userService, reception) => new
            {
                userService.Type,
                userService.Share,
                userService.DeliveryStatus
            }
        );

        // Grouping by a constant folds all rows into one group, so the count comes back as a
        // single row. newPatients counts every patient of the center created today.
        var queryPatientsAggregation = _context.Patients
            .AsNoTracking()
            .FilterCenter(_centerService.GetCenterId())
            .Where(x => x.ClinicId == currentCenter.ClinicId && x.OfficeId == currentCenter.OfficeId)
            .GroupBy(x => 1)
            .Select(x => new
            {
                newPatients = x.Count(p => p.CreateDate.Date == DateTime.Today.Date)
            });

        // receptions counts all of today's receptions, deleted ones included, while cancel counts
        // cancelled or deleted ones. A deleted reception therefore appears in both. A cancelled
        // reception that is not deleted is also counted as visited or not visited.
        var queryReceptionAggregation = queryReceptionToday.GroupBy(x => 1).Select(x => new
        {
            receptions = x.Count(),
            notVisited = x.Count(r => !r.IsVisited && !r.IsDelete),
            visited = x.Count(r => r.IsVisited && !r.IsDelete),
            cancel = x.Count(r => r.StatusId == ReceptionStatus.Cancel || r.IsDelete)
        });

        // Only doctor rows feed these figures. With doctor shares of 100 delivered and 50
        // undelivered, paidSalary is 100, notPaidSalary is 50 and notResult is 1, because
        // notResult counts undelivered doctor rows that have a positive share.
        var queryServicesAggregation = queryDoneServicesTodayJoin.GroupBy(x => 1).Select(x => new
        {
            // آمادگی پرداخت پزشک
            notResult = x.Count(d => d.Type == DoneServiceUserType.Doctor && d.Share > 0 && d.DeliveryStatus == DoneServiceUserDeliveryStatus.InComplete),

            // تعداد سرویس ها
            services = x.Count(),

            // پرداخت های پرداخت نشده پزشکان
            notPaidSalary = x.Sum(d => d.Type == DoneServiceUserType.Doctor && d.DeliveryStatus != DoneServiceUserDeliveryStatus.Delivery ? d.Share : default),

            // پرداخت های شده پزشکان
            paidSalary = x.Sum(d => d.Type == DoneServiceUserType.Doctor && d.DeliveryStatus == DoneServiceUserDeliveryStatus.Delivery ? d.Share : default)
        });

        // The awaits run one at a time because a DbContext does not allow concurrent operations. A
        // constant grouping over no rows yields no group, so each result can be null and the
        // mapping below falls back to zero.
        var receptions = await queryReceptionAggregation.SingleOrDefaultAsync();
        var services = await queryServicesAggregation.SingleOrDefaultAsync();
        var patients = await queryPatientsAggregation.SingleOrDefaultAsync();

        return new GetDashboardAdminStatsDto
        {
            Receptions = receptions?.receptions ?? default,
            VisitedReceptions = receptions?.visited ?? default,
            NotVisitedReceptions = receptions?.notVisited ?? default,
            CancelledReceptions = receptions?.cancel ?? default,
            Services = services?.services ?? default,
            NotPaidSalary = services?.notPaidSalary ?? default,
            PaidSalary = services?.paidSalary ?? default,
            NewPatients = patients?.newPatients ?? default,
            NotResultServices = services?.notResult ?? default // تعداد سرویس های بدون نتیجه
        };
    }

    /// <summary>
    /// WithLoginAccess is the inverse of withoutLogin, and the user's id is the only value copied
    /// from the entity.
    /// </summary>
    static UsersWithLoginAccessDto MapToCenterUserDetails(User user, bool isDeleted, bool withoutLogin)
    {
        return new UsersWithLoginAccessDto()
        {
            UserId = user.Id,
            WithLoginAccess = !withoutLogin,
            IsDelete = isDeleted
        };
    }
}
