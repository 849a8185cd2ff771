/*
 * Serves the waiting-visit queue of the current center: it lists queued visits for a doctor, an
 * assistant or an attendance, each tagged with a colour chosen from the services already done on
 * its reception, and it adds, checks and removes queue entries. The listing and removal queries
 * are scoped by passing centerService.GetCenterId to FilterCenter, while IsExistsAsync and
 * RemoveAllByReception do not scope by center. Add and RemoveAllByReception can leave changes
 * unsaved so a caller can commit them with other work, whereas ClearWaitingVisitAsync deletes
 * directly in the database.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.WaitingVisit;
using VelraNo.Application.DTOs.Responses.WaitingVisit;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using System.Drawing;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Named waiting-list colours paired with the same colours as #RRGGBB strings; the listing query
/// writes the string forms into its responses.
/// </summary>
public class WaitingVisitConstants
{
    public static readonly Color VisitColor = Color.Aqua;
    public static readonly Color VisitAndServiceColor = Color.DarkGreen;
    public static readonly Color ServiceColor = Color.OrangeRed;
    public static readonly Color DefaultColor = Color.Wheat;

    public const string VisitColorHex = "#00FFFF";
    public const string VisitAndServiceColorHex = "#006400";
    public const string ServiceColorHex = "#FF4500";
    public const string DefaultColorHex = "#F5DEB3";
}

public class WaitingVisitService : IWaitingVisitService, IScopedDependency
{
    private readonly ApplicationDbContext context;
    private readonly IAlbenorLogService albenorLog;
    private readonly ICenterService centerService;

    public WaitingVisitService(ApplicationDbContext context, IAlbenorLogService log
        , ICenterService centerService)
    {
        this.context = context;
        albenorLog = log;
        this.centerService = centerService;
    }

    public async Task<IEnumerable<WaitingVisitResponse>> GetWaitingVisitAsync(WaitingVisitParams waitingVisitParams)
    {
        var centerInfo = centerService.GetCenterId();


        // Id of the service-detail group whose trimmed name equals the literal; when none matches,
        // FirstOrDefaultAsync gives 0, so the colour tests below only match services whose GroupId
        // is 0.
        var visitGroupId = await context.ServiceDetailGroups.AsNoTrackingWithIdentityResolution()
            .Where(x => x.Name.Trim() == "ویزیت").Select(x => x.Id)
            .FirstOrDefaultAsync();

        var query = context.WaitingVisits
            .AsSplitQuery()
            .FilterCenter(centerInfo)
            .AsNoTracking();

        // Only the first supplied id filters: DoctorId wins over AssistantId, which wins over
        // AttendanceId, and with none set every waiting visit of the center is listed. The doctor
        // and assistant branches also skip visits whose reception already has an attendance id.
        if (waitingVisitParams.DoctorId.HasValue)
        {
            query = query.Where(x =>
                x.DoctorId == waitingVisitParams.DoctorId && !x.Reception.AttendanceId.HasValue);
        }
        else if (waitingVisitParams.AssistantId.HasValue)
        {
            query = query.Where(x =>
                x.AssistantId == waitingVisitParams.AssistantId && !x.Reception.AttendanceId.HasValue);
        }
        else if (waitingVisitParams.AttendanceId.HasValue)
        {
            query = query.Where(x =>
                x.Reception.AttendanceId == waitingVisitParams.AttendanceId);
        }

        // Rows are ordered by queue date, then queue time. Colour tests run in order: the Visit
        // flag with exactly one done service, that one in the visit group; then the Service flag
        // with no done service in the visit group, zero done services included; then the
        // VisitAndService flag with a visit-group service among more than one; otherwise the
        // default. Example: with Visit false and Service and VisitAndService true, a reception
        // holding one visit plus one other service fails the first two tests and gets the combined
        // colour.
        var res = await query.OrderBy(x => x.QueueDate)
            .ThenBy(x => x.QueueTime).Select(x =>
                new WaitingVisitResponse
                {
                    Id = x.Id,
                    DoctorId = x.DoctorId,
                    AssistantId = x.AssistantId,
                    IsTemporary = x.Reception.IsTemporary,
                    PatientId = x.PatientId,
                    PatientName = x.Patient.User.FirstName + " " + x.Patient.User.LastName,
                    QueueCode = x.QueueId,
                    QueueDate = x.QueueDate,
                    QueueTime = x.QueueTime,
                    ReceptionId = x.ReceptionId,
                    SalamatReferenceCode = x.Reception.SalamatReferenceCode,
                    VisitState = x.VisitState,
                    VisitTime = x.VisitTime,
                    PatientNationalCode = x.Patient.User.NationalCode,
                    QueueNumber = x.QueueNumber,
                    RoomNumber = x.Reception.Room.RoomNumber,
                    CallServiceHost = x.Reception.Room.CallServiceHost,
                    QueueDisplayIp = x.Reception.Room.QueueDisplayIp,
                    ReceptionGroupName = x.Reception.Group.Name,
                    ReceptionGroupColor = x.Reception.Group.Color,
                    ReceptionGroupIcon = x.Reception.Group.Icon,
                    Color = waitingVisitParams.Visit && x.Reception.DoneServices.Count == 1 &&
                            x.Reception.DoneServices.Any(d =>
                                d.CenterServiceDetail.ServiceDetail.GroupId == visitGroupId)
                        ? WaitingVisitConstants.VisitColorHex
                        : waitingVisitParams.Service &&
                          !x.Reception.DoneServices.Any(d =>
                              d.CenterServiceDetail.ServiceDetail.GroupId == visitGroupId)
                            ? WaitingVisitConstants.ServiceColorHex
                            : waitingVisitParams.VisitAndService && x.Reception.DoneServices.Any(d =>
                                  d.CenterServiceDetail.ServiceDetail.GroupId == visitGroupId) &&
                              x.Reception.DoneServices.Count > 1
                                ? WaitingVisitConstants.VisitAndServiceColorHex
                                : WaitingVisitConstants.DefaultColorHex
                }
            ).ToListAsync();

        return res;
    }

    /// <summary>
    /// Formats the RGB channels as two-digit upper-case hex and drops alpha; Color.OrangeRed (255,
    /// 69, 0) becomes #FF4500.
    /// </summary>
    private string ToHex(Color c) => $"#{c.R:X2}{c.G:X2}{c.B:X2}";

    /// <summary>
    /// Maps already loaded visits in memory, giving the whole list one colour. Reception is
    /// dereferenced directly and must be loaded, while a missing Room or Group yields null fields;
    /// a null Patient gives a PatientName of a single space between two empty parts.
    /// </summary>
    private List<WaitingVisitResponse> MapToWaitingVisitResponse(IEnumerable<WaitingVisit> list,
        Color color) =>
        list.Select(s => new WaitingVisitResponse
        {
            Id = s.Id,
            DoctorId = s.DoctorId,
            AssistantId = s.AssistantId,
            IsTemporary = s.Reception.IsTemporary,
            PatientId = s.PatientId,
            PatientName = $"{s.Patient?.User.FirstName} {s.Patient?.User?.LastName}",
            QueueCode = s.QueueId,
            QueueDate = s.QueueDate,
            QueueTime = s.QueueTime,
            ReceptionId = s.ReceptionId,
            SalamatReferenceCode = s.Reception.SalamatReferenceCode,
            VisitState = s.VisitState,
            Color = $"#{color.R:X2}{color.G:X2}{color.B:X2}",
            VisitTime = s.VisitTime,
            PatientNationalCode = s.Patient?.User?.NationalCode,
            QueueNumber = s.QueueNumber,
            RoomNumber = s.Reception.Room?.RoomNumber,
            CallServiceHost = s.Reception.Room?.CallServiceHost,
            QueueDisplayIp = s.Reception.Room?.QueueDisplayIp,
            ReceptionGroupName = s.Reception.Group?.Name,
            ReceptionGroupColor = s.Reception.Group?.Color,
            ReceptionGroupIcon = s.Reception.Group?.Icon
        }).ToList();

    /// <summary>
    /// Single-visit form of the mapping above, formatting the colour the same way as ToHex.
    /// </summary>
    private WaitingVisitResponse MapToWaitingVisitResponse(WaitingVisit s, Color color) => new WaitingVisitResponse
    {
        Id = s.Id,
        DoctorId = s.DoctorId,
        AssistantId = s.AssistantId,
        IsTemporary = s.Reception.IsTemporary,
        PatientId = s.PatientId,
        PatientName = $"{s.Patient?.User.FirstName} {s.Patient?.User?.LastName}",
        QueueCode = s.QueueId,
        QueueDate = s.QueueDate,
        QueueTime = s.QueueTime,
        ReceptionId = s.ReceptionId,
        SalamatReferenceCode = s.Reception.SalamatReferenceCode,
        VisitState = s.VisitState,
        Color = $"#{color.R:X2}{color.G:X2}{color.B:X2}",
        VisitTime = s.VisitTime,
        PatientNationalCode = s.Patient?.User?.NationalCode,
        QueueNumber = s.QueueNumber,
        RoomNumber = s.Reception.Room?.RoomNumber,
        CallServiceHost = s.Reception.Room?.CallServiceHost,
        QueueDisplayIp = s.Reception.Room?.QueueDisplayIp,
        ReceptionGroupName = s.Reception.Group?.Name,
        ReceptionGroupColor = s.Reception.Group?.Color,
        ReceptionGroupIcon = s.Reception.Group?.Icon
    };

    public async Task ClearWaitingVisitAsync(WaitingVisitParams waitingVisitParams)
    {
        Ensure.ArgumentNotNull(waitingVisitParams, nameof(waitingVisitParams));
        // At least one of the two ids is required; when both are sent both filters apply, so only
        // rows matching the doctor and the assistant are deleted.
        if ((!waitingVisitParams.AssistantId.HasValue) && (!waitingVisitParams.DoctorId.HasValue))
        {
            throw new BadRequestException("ارسال کد پزشک و یا دستیار الزامی می باشد");
        }

        var centerId = centerService.GetCenterId();


        // Only entries whose VisitState is true are cleared; all other entries stay in the queue.
        var query = context.WaitingVisits
            .FilterCenter(centerId)
            .Where(x => x.VisitState == true);

        if (waitingVisitParams.DoctorId.HasValue)
        {
            query = query.Where(x => x.DoctorId == waitingVisitParams.DoctorId);
        }

        if (waitingVisitParams.AssistantId.HasValue)
        {
            query = query.Where(x => x.AssistantId == waitingVisitParams.AssistantId);
        }

        // ExecuteDeleteAsync issues a single DELETE at once, without loading rows or using the
        // change tracker, so no SaveChangesAsync is needed and no log entry is written.
        await query.ExecuteDeleteAsync();
    }

    public async Task RemoveFromWaitingVisitAsync(int id)
    {
        var centerId = centerService.GetCenterId();

        // Because the lookup is scoped by center, an id that belongs to another center is reported
        // as not found.
        var res = await context.WaitingVisits
            .FilterCenter(centerId)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (res is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        context.WaitingVisits.Remove(res);
        await context.SaveChangesAsync();

        await albenorLog.AddLogsAsync(new()
        {
            LogType = PrilalorLogType.WaitingVisit,
            PatientId = res.PatientId
        });
    }

    /// <summary>
    /// With saveNow false the entry is only staged and is written by the caller's next
    /// SaveChangesAsync on the same scoped context.
    /// </summary>
    public async Task Add(WaitingVisit request, bool saveNow = true)
    {
        context.WaitingVisits.Add(request);
        if (saveNow)
        {
            await context.SaveChangesAsync();
        }
    }


    public async Task<bool> IsExistsAsync(int? doctorId, int patientId, int? assistantId)
    {
        // True only for an entry with VisitState false matching all three ids; a null doctorId or
        // assistantId matches only rows where that column is null.
        return await context.WaitingVisits.AsNoTracking().AnyAsync(x =>
            x.DoctorId == doctorId && x.PatientId == patientId &&
            x.AssistantId == assistantId && x.VisitState == false);
    }

    public async Task RemoveAllByReception(int receptionId)
    {
        var data = await context.WaitingVisits.Where(x => x.ReceptionId == receptionId)
            .ToListAsync();

        // Removal is only staged here; nothing is deleted until the caller saves the context.
        context.WaitingVisits.RemoveRange(data);
    }
}
