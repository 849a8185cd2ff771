/*
 * Serves the laboratory side of receptions for the current center: a paged list of lab receptions
 * waiting for a report, saving test results, building a printable result and counting prints. Each
 * query is limited by FilterCenter to the center id from _centerService. UpdateAsync checks
 * differential sums before any write, saves the sample verdict, stores per-service results and
 * then recomputes formula results for the affected receptions. GetForPrintAsync requires a paid
 * reception that has been transferred from the lab before it builds the response with
 * GetReceptionResultForLabAsync.
 */
using System.Linq.Expressions;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;
using VelraNo.Application.DTOs.Requests.ReceptionResult;
using VelraNo.Application.Extensions;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using ExceptionResult = VelraNo.Application.Exceptions.BadRequestException;

namespace VelraNo.Infrastructure.Services;

public partial class LaboratoryReportService : ILaboratoryReportService, IScopedDependency
{

    #region [- Fields / Ctor -]

    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IUserService _userService;
    private readonly ICenterSettingService _centerSettingService;
    private readonly ICenterService _centerService;
    private readonly IDoneServiceService _doneServiceService;
    private readonly IServiceDetailFormulaService _formulaService;
    private readonly IDoneServiceRepository _doneServiceRepository;

    public LaboratoryReportService(ApplicationDbContext context, IMapper mapper, IUserService userService, ICenterSettingService centerSettingService, ICenterService centerService, IDoneServiceService doneServiceService, IServiceDetailFormulaService formulaService, IDoneServiceRepository doneServiceRepository)
    {
        _context = context;
        _mapper = mapper;
        _userService = userService;
        _centerSettingService = centerSettingService;
        _centerService = centerService;
        _doneServiceService = doneServiceService;
        _formulaService = formulaService;
        _doneServiceRepository = doneServiceRepository;
    }

    #endregion

    #region [- LabReport Functions -]


    public async Task<PagedList<GetPatientWaitingForLabReportResponse>> GetWaitingForReportAsync(GetPatientWaitingForLabParams request)
    {
         // ClinicId and OfficeId are used both by FilterCenter and by the filtered include below,
         // so each patient carries only the custom ids of this clinic and office.
         var centerInfo = _centerService.GetCenterId();

        // Only receptions of a Laboratory department that are not deleted are listed. The query is
        // built lazily and read without tracking; each filter below only adds a condition.
        var receptions = _context.Receptions
            .FilterCenter(centerInfo).Include(x => x.Group)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Doctor).ThenInclude(x => x.User)
            .Include(x => x.Patient).ThenInclude(x => x.CustomPatientIds.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Where(x => x.Department.Type == DepartmentType.Laboratory && !x.IsDelete)
            .AsNoTracking().AsQueryable();


        // From and UpTo compare only the date part and both ends are inclusive, so From = UpTo =
        // one day returns every reception of that day, whatever its time.
        if (request.From != null)
            receptions = receptions.Where(x => x.ReceptionDate.Date >= request.From.Value);

        if (request.UpTo != null)
            receptions = receptions.Where(x => x.ReceptionDate.Date <= request.UpTo.Value);

        if (request.DoctorId != null)
            receptions = receptions.Where(x => x.DoctorId == request.DoctorId.Value);

        if (request.ReceptionCustomId != null)
            receptions = receptions.Where(x => x.CustomId == request.ReceptionCustomId.Value);
        if (request.PatientId != null)
            receptions = receptions.Where(x => x.PatientId == request.PatientId.Value);
        if (request.StatusId != null)
            receptions = receptions.Where(x => x.StatusId == request.StatusId.Value);

        // Any OrderBy other than AnswerDate sorts by ReceptionDate, newest first. The Where calls
        // after it keep this order in the translated query.
        receptions = request.OrderBy == OrderType.AnswerDate ? receptions.OrderByDescending(x => x.AnswerDate) : receptions.OrderByDescending(x => x.ReceptionDate);

        if (request.ExternalDoctorId != null)
            receptions = receptions.Where(x => x.ExternalDoctorId == request.ExternalDoctorId.Value);



        // A custom id matches only when it belongs to the current clinic and office.
        if (request.PatientCustomId != null)
            receptions = receptions.Where(p => p.Patient.CustomPatientIds.Any(x => x.CustomId == request.PatientCustomId && x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId));
        // Matches first name, last name or the two joined by one space, so "Ali Re" finds
        // FirstName "Ali", LastName "Rezaei" only through the joined form.
        if (!string.IsNullOrWhiteSpace(request.PatientName))
            receptions = receptions.Where(p => p.Patient.User.FirstName.Contains(request.PatientName) || p.Patient.User.LastName.Contains(request.PatientName) || (p.Patient.User.FirstName + " " + p.Patient.User.LastName).Contains(request.PatientName));

        // Projection to the response and paging both happen in the database query, using the
        // mapper configuration.
        return await receptions.ToPagedList<Domain.Entities.Reception, GetPatientWaitingForLabReportResponse>(_mapper.ConfigurationProvider, request.PageNumber,request.PageSize);
    }

    /// <summary>
    ///  ویرایش نتیجه ی ازمایش
    /// </summary>
    /// <param name="request">شامل کد نمونه ی  گزارش از ازمایشگاه و نتیجه ی ازمایش</param>
    public async Task UpdateAsync(UpdateDoneServiceResultDto request)
    {
        // The check runs before anything is written, so if it throws, neither the verdict nor any
        // result is saved.
        if (request.Results != null)
            await ValidateDifferentialSumsAsync(request);
        // The sample's verdict is written through the done-service rule for paid samples, which is
        // also the payment check for the results below, so this method adds none of its own.
        await _doneServiceService.UpdateResultForPaid(request.SampleId,request.Result,request.IsAbnormal);
        // With no Results, only the sample verdict is changed.
        if (request.Results == null) return;

        var doneServiceIds = request.Results.Select(x => x.DoneServiceId).ToList();
        // One query loads all target done services, limited to this center, so an id from another
        // center or an unknown id is skipped without error.
        var doneServices = await _context.DoneServices.FilterCenter(_centerService.GetCenterId()).Where(x => doneServiceIds.Contains(x.Id)).ToListAsync();
        // Each request item is copied onto its matching done service. If the same DoneServiceId
        // appears twice, the later item's values remain.
        foreach (var item in request.Results)
            foreach (var doneService in doneServices.Where(x => x.Id == item.DoneServiceId))
                (doneService.NumericResult, doneService.ResultText) = (item.NumericResult, item.ResultText);
        await _context.SaveChangesAsync();

        // The reception's formula results are worked out again from the saved results.
        await UpdateDifferentialResultAsync(doneServices.Select(x => x.ReceptionId).ToList());
    }
 
    /// <summary>
    /// گرفتن اطلاعات مربوط به نمونه برای چاپ 
    /// </summary>
    /// <returns>
    /// نوبت همراه با وضعیت پرداخت  و میانگین هزینه ها و ترتیب فرمولها
    /// </returns>
    /// <exception cref="ExceptionResult">درصورت بدرستی ارایه نشدن داده ها</exception>
    public async Task<ReceptionResultForLabDto> GetForPrintAsync(int receptionId)
    {
        // This projection is used for the paid and transfer checks. A reception of another center
        // fails with the same not-found error as a missing one.
        var reception = await _context.Receptions.AsNoTracking()
          .FilterCenter(_centerService.GetCenterId())
          .Where(c => c.Id == receptionId)
          .ProjectTo<ReceptionResultForLabDto>(_mapper.ConfigurationProvider)
          .FirstOrDefaultAsync() ?? throw new ExceptionResult("اطلاعات پیدا نشد");


        // Payment is checked before transfer, so a reception that is both unpaid and not
        // transferred reports the unpaid error.
        if (reception.IsPaid == false)
            throw new ExceptionResult("پذیرش مورد نظر هنوز تسویه نشده است");

        if (!reception.IsLabTransfer)
            throw new ExceptionResult("نتیجه نمونه ها هنوز از ازمایشگاه وارد پذیرش نشده است");

        // The patient, doctor and date and the result groups are the lab result of the reception.
        var response = await GetReceptionResultForLabAsync(receptionId);
        // The two flags come from the first projection and are copied onto the built response.
        response.IsPaid = reception.IsPaid;
        response.IsLabTransfer = reception.IsLabTransfer;

        return response;

    }

    /// <summary>
    /// Counts one more print of the reception's lab report.
    /// </summary>
    public async Task PrintReportAsync(int receptionId)
    {
        // Loaded with tracking, unlike the reads above, so SaveChangesAsync writes the incremented
        // count. For example, a count of 2 is stored as 3.
        var reception = await _context.Receptions
            .FilterCenter(_centerService.GetCenterId())
            .FirstOrDefaultAsync(c => c.Id == receptionId) ?? throw new ExceptionResult("اطلاعات پیدا نشد");

        reception.LabReportPrintCount++;

        await _context.SaveChangesAsync();
    }
    #endregion
}
