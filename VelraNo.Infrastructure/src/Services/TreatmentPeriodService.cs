/*
 * Creates a treatment period for a patient from a request and saves it with its session times and
 * service costs. Before any validation, each session that names a doctor or an assistant but no
 * shift range gets the earliest free slot from that person's shift times. The mapped entity then
 * takes the current center, and each session takes the clinic, office and patient. After saving, a
 * reminder SMS step runs for the stored period.
 */
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.TreatmentPeriod;
using VelraNo.Application.DTOs.Responses.TreatmentPeriod;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class TreatmentPeriodService(
    ApplicationDbContext context,
    IMapper mapper,
    ICenterServiceDetailService centerServiceDetailService,
    ICenterService centerService,
    IReserveTimeService reserveTimeService,
    IAssistantReserveTimeService assistantReserveTimeService,
    ISmsService smsService
    ) : ITreatmentPeriodService , IScopedDependency
{
    /// <summary>
    /// The constructor parameters are kept in fields; the database context is used both for lookups
    /// and for saving the new period.
    /// </summary>
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;
    private readonly ICenterServiceDetailService _centerServiceDetailService = centerServiceDetailService;
    private readonly ICenterService _centerService = centerService;
    private readonly IReserveTimeService _reserveTimeService = reserveTimeService;
    private readonly IAssistantReserveTimeService _assistantReserveTimeService = assistantReserveTimeService;
    private readonly ISmsService _smsService = smsService;

    public async Task<TreatmentPeriod> AddAsync(AddTreatmentPeriodDto request)
    {
        // A null request or a null session list gives an empty loop.
        foreach (var item in request?.TreatmentPeriodTimes ?? new())
        {
            // Sessions already bound to an assistant or doctor shift range keep the slot they were
            // sent with; only unbound sessions are placed here.
            if (item.CenterAssistantShiftRangeId != null && item.CenterAssistantShiftRangeId != 0)
                continue;
            if(item.CenterDoctorShiftRangeId != null && item.CenterDoctorShiftRangeId != 0)
                continue;
            // An unbound session must name exactly one of doctor or assistant; two or none is
            // rejected.
            if(item.DoctorId != null && item.AssistantId != null)
                throw new BadRequestException("فقط یکی از فیلدهای DoctorId یا AssistantId باید ارسال شود.");
            if(item.DoctorId == null && item.AssistantId == null)
                throw new BadRequestException("برای ثبت نوبت باید DoctorId یا AssistantId ارسال شود.");
            
            if (item.DoctorId != null)
            {
                var doctorSifts = await _reserveTimeService.GetDoctorShiftTimesAsync(
                    new GetCenterFreeTimesParams { DoctorId = item.DoctorId.Value }, null, true);
                // The session lands on the earliest slot, day by day, that no other session of this
                // doctor in the request already holds.
                var (firstTime, shift) = doctorSifts.SelectMany(d => d.FreeTimes ?? new(), (d, t) => (d, t))
                    .FirstOrDefault(s => !request.TreatmentPeriodTimes.Any(x => x != item && x.DoctorId == item.DoctorId && x.Date == s.d.Date && x.Time == s.t.Time));
                // FirstOrDefault on a tuple yields a tuple of nulls when no slot is left, so a
                // null firstTime means every free slot is taken.
                if (firstTime == null)
                    throw new BadRequestException("نوبت آزاد برای پزشک یافت نشد");
                
                // Writing the slot back onto the request item makes later items see it in the Any
                // check. For example, with two sessions for one doctor, the first takes day 1 at
                // 10:00, and the second skips that slot and takes the next free one.
                item.CenterDoctorShiftRangeId = firstTime.CenterDoctorShiftRangeId;
                item.Date = firstTime.Date;
                item.Time = shift.Time;
            }
            else if (item.AssistantId != null)
            {
                var assistantsSifts = await _assistantReserveTimeService.GetShiftTimesAsync(
                    new GetCenterFreeTimesParams { AssistantId = item.AssistantId.Value }, null, true);
                // Mirrors the doctor path, filtering on AssistantId and filling the assistant
                // shift range instead.
                var (firstTime, shift) = assistantsSifts.SelectMany(d => d.FreeTimes ?? new(), (d, t) => (d, t))
                    .FirstOrDefault(s => !request.TreatmentPeriodTimes.Any(x => x != item && x.AssistantId == item.AssistantId && x.Date == s.d.Date && x.Time == s.t.Time));
                if (firstTime == null)
                    throw new BadRequestException("نوبت آزاد برای دستار یافت نشد");
                
                item.CenterAssistantShiftRangeId = firstTime.CenterAssistantShiftRangeId;
                item.Date = firstTime.Date;
                item.Time = shift.Time;
            }
            

        }
        
        // The loop above reads request.TreatmentPeriodTimes null-safely, so a null request ends at
        // this check.
        Ensure.ArgumentNotNull(request, nameof(request));

        // The same center info sets the period's center and each session's clinic and office.
        var centerInfo = _centerService.GetCenterId();
        
        // Both validations run before mapping, so a failing check throws before anything is added
        // to the context.
        await ValidateTempTimeAndServices(request.TreatmentPeriodTempTimes);
        await ValidateTreatmentPeriod(request);

        // Mapping comes after slot placement, so the mapped session times carry the assigned
        // ranges, dates and times.
        var data = _mapper.Map<TreatmentPeriod>(request);

        data.SetCenter(centerInfo);

        if (request.TreatmentPeriodTimes?.Any() == true)
        {
            // This check sees the request sessions after the placement loop has filled them in.
            await ValidateTreatmentPeriodTime(request.TreatmentPeriodTimes);
            foreach (var treatment in data.TreatmentPeriodTimes)
            {
                treatment.ClinicId = centerInfo.ClinicId;
                treatment.OfficeId = centerInfo.OfficeId;
                treatment.PatientId = request.PatientId;
                if (treatment.TreatmentPeriodTimeServices?.Any() == true)
                {

                    // Each service's cost is taken from its center service detail, which is read
                    // without change tracking.
                    foreach (var service in treatment.TreatmentPeriodTimeServices.ToList())
                    {
                        var centerServiceDetail =
                            await _context.CenterServiceDetails.AsNoTracking().FirstOrDefaultAsync(x => x.Id == service.CenterServiceDetailId);

                        service.ServiceCost = await _centerServiceDetailService.GetCenterServiceCostAsync(centerServiceDetail);
                    }
                }
            }
        }

        //Save
        _context.TreatmentPeriods.Add(data);
        // The reminder step runs only after this save succeeds; if saving throws, no SMS step
        // runs.
        await _context.SaveChangesAsync();
        
        await CreateReminderSmsAsync(data, null);

        
        // The returned entity is the same instance that was saved.
        return data;
    }
}
