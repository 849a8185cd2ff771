/*
 * Serves the IxlaLix side of the system from the shared data context. GetDoctors turns each center
 * whose domain contains "ixlalix" into a listing entry, using its licence details and its active
 * reserve time values. ReserveTimeAsync passes a booking on to the reserve time service.
 * PatientLoginAsync checks a patient's user name and password. The last two methods read a
 * patient's receptions: a filtered summary list, paged in memory, and one reception's details with
 * its same-day vital signs, text lab values and prescriptions.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.ExternalServices.FileStore;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using LicenseManager.Services.Services;

namespace VelraNo.Infrastructure.Services;

public partial class IxlaLixService : IIxlaLixService, IScopedDependency
{
    /// <summary>
    /// The lookup helpers in the other partial pieces also query this context. All calls in one
    /// scoped instance therefore share its change tracking.
    /// </summary>
    private readonly ApplicationDbContext _context;
    private readonly IReserveTimeService _reserveTimeService;
    private readonly ITextLaboratoryService _textLaboratoryService;
    private readonly IMapper _mapper;
    private readonly ILogger<IxlaLixService> _logger;
    private readonly IFileStoreApiService _fileStoreService;
    private readonly IJwtService _jwtService;
    public IxlaLixService(ApplicationDbContext context,
        IReserveTimeService reserveTimeService,
        ITextLaboratoryService textLaboratoryService,
        IMapper mapper,
        ILogger<IxlaLixService> logger,
        IFileStoreApiService fileStoreService,
        ISmsService smsService,
        IAllergiesService allergiesService,
        IVitalSignService vitalSignService,
        IPatientDiseaseService patientDiseaseService, IJwtService jwtService)
    {
        _context = context;
        _reserveTimeService = reserveTimeService;
        _textLaboratoryService = textLaboratoryService;
        _mapper = mapper;
        _logger = logger;
        _fileStoreService = fileStoreService;
        _jwtService = jwtService;
    }

    /// <summary>
    /// Builds one entry per matching center. Each center costs a licence query, a reserve time
    /// query and a city query, all run one after another inside the loop.
    /// </summary>
    public async Task<IReadOnlyCollection<GetDoctorsForIxlaLix>> GetDoctors()
    {
        var centers = await _context
            .CenterInfo
            .Where(x => x.Domain.Contains("ixlalix"))
            .ToListAsync();

        List<GetDoctorsForIxlaLix> response = new List<GetDoctorsForIxlaLix>();

        // With no matching center, the caller gets an empty list, not null.
        if (centers is null || centers.Count <= 0)
            return response;
        
        foreach (var center in centers)
        {
            // GetCenterLicensesAsync uses FirstAsync, so a center with no CenterInfo row under its
            // id throws and fails the whole listing.
            var license = await GetCenterLicensesAsync(center.CenterId);
            // telext gets the international form of the area code, while tel_ext below keeps the
            // stored value as it is.
            var telExt = ConvertTelephoneNumber(license.PhoneExt);
            var address = ConvertCityToAddress(license.CityProvince);
            // Only active values of this center's reserve times are read. Ordering by Id fixes the
            // order of ReceptionInfoHours.
            var timeValue = await _context.ReserveTimeValue
                .Where(x => x.Active == true && x.ReserveTime.CenterId == center.CenterId)
                .OrderBy(x => x.Id)
                .ToListAsync();



            // symbol_id, specs_id, hdtell and GuildText are the same for every center. city_id is
            // "0" when no province has the licence's province name. Location joins province, city
            // and country with commas, so P, C and N give "P,C,N".
            GetDoctorsForIxlaLix centerDr = new GetDoctorsForIxlaLix()
            {
                DoctorName = license.LicenseOwnerName,
                sap_code = license.CenterId.ToString(),
                telext = telExt,
                phone = license.PhoneNumber,
                tel_ext = license.PhoneExt,
                fix_tell = license.PhoneNumber,
                symbol_id = 58,
                desc = center.NameTitle,
                hdtell = "02100000000",
                mobile = license.MobilePhone,
                GuildText = "--",
                specs_id = 1,
                province_id = license.CityProvince,
                city_id = calculateCityId(license.CityProvince),
                address = address,
                Location = $"{license.CityProvince},{license.StateCity},{license.CountryName}"

            };


            // Each active reserve time value becomes one reception hour carrying only its Value.
            foreach (var timeval in timeValue)
            {
                DoctoresReserveTime receptionInfoHours = new DoctoresReserveTime()
                {
                    Time = timeval.Value
                };

                centerDr.ReceptionInfoHours.Add(receptionInfoHours);
            }


            response.Add(centerDr);

        }

        return response;
    }

    public async Task ReserveTimeAsync(ReserveTimeDto request)
    {
        // The {@RequestBody} placeholder logs the request's properties as structured data, not
        // just its type name.
        _logger.LogInformation(" IxlaLix ReserveTime request received {@RequestBody}", request);
        var center = await GetCenterInfo(request.CenterId);
        // The request is passed on unchanged, together with the center found from its CenterId.
        await _reserveTimeService.ReserveTimeV2Async(request, center, true);
    }

    public async Task<IxlaLixPatientLoginResponse> PatientLoginAsync(IxlaLixLoginDto request)
    {
        // Both inputs go through PersianToEnglish and are trimmed, so surrounding spaces do not
        // stop a match.
        var userName = request.Username.PersianToEnglish().Trim();
        var password = request.Password.PersianToEnglish().Trim();
        // VerifyPassword runs in memory, so every patient with this user name is loaded first. The
        // first one whose stored password verifies is returned.
        var patient = (await _context.Patients
            .Where(x => x.User.UserName == userName)
            .Select(x => new { x.Id, x.User.Password })
            .ToListAsync()).Where(x => password.VerifyPassword(x.Password))
            .Select(x => new IxlaLixPatientLoginResponse() { Id = x.Id })
            .FirstOrDefault();

        // An unknown user name and a wrong password both give the same error.
        if (patient == null)
            throw new BadRequestException("بیماری با اطلاعات  وارد شده یافت نشد");


        return patient;
    }

    public async Task<PagedList<IxlaLixGetPatientReceptionSummaryResponse>> GetPatientReceptionSummaryAsync(
        IxlaLixGetPatientReceptionSummaryParams request)
    {
        IQueryable<Reception> query = _context.Receptions
            .AsNoTracking()
            .Include(x => x.Clinic)
            .Include(x => x.Office)
            .Include(x => x.Doctor)
            .ThenInclude(x => x.User)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .AsSplitQuery()
            .Where(x => x.PatientId == request.PatientId);

        // The "is > 0" pattern skips the filter when the id is null or not positive.
        if (request.OfficeId is > 0)
        {
            query = query.Where(x => x.OfficeId == request.OfficeId);
        }

        if (request.ClinicId is > 0)
        {
            query = query.Where(x => x.ClinicId == request.ClinicId);
        }

        if (request.From is not null)
        {
            // From and UpTo compare calendar days only and include both ends, so a reception at
            // any hour of the UpTo day still matches.
            query = query.Where(x => x.ReceptionDate.Date >= request.From.Value.Date);
        }

        if (request.UpTo is not null)
        {
            query = query.Where(x => x.ReceptionDate.Date <= request.UpTo.Value.Date);
        }

        // Every matching reception is loaded, newest first. Paging happens later in memory, so the
        // full result set is read on each call.
        var receptions = await query.OrderByDescending(x => x.ReceptionDate).ToListAsync();

        // With no reception, an empty page built from the request's paging values is returned.
        if (!receptions.Any())
            return PagedList<IxlaLixGetPatientReceptionSummaryResponse>
                .Empty(request);

        var result = new List<IxlaLixGetPatientReceptionSummaryResponse>(receptions.Count);

        foreach (var reception in receptions)
        {
            var response = new IxlaLixGetPatientReceptionSummaryResponse
            {
                CenterName = reception.GetCenterName(),
                CenterId = reception.GetCenterId().DeNormalizeCenterId(reception.ClinicId is not null),
                DoctorName = reception.GetDoctorName(),
                ReceptionCustomId = reception.CustomId,
                ReceptionId = reception.Id,
                ReceptionDate = reception.ReceptionDate,
                PatientShare = reception.PatientShare,
                InsuranceShare = reception.InsuranceShare,
                ServicesTitle = reception.DoneServices.Select(x => x.CenterServiceDetail.ServiceDetail.Title).ToList()
            };
            result.Add(response);
        }

        // ToPagedList pages the already built list, keeping its newest-first order.
        return result.ToPagedList(_mapper, request.PageNumber, request.PageSize);
    }

    public async Task<IxlaLixGetReceptionDetailResponse> GetReceptionDetails(
        IxlaLixGetReceptionDetailsParams request)
    {
        var query = _context.Receptions
            .Include(x => x.PrescribedLaboratories)
            .Include(x => x.PrescribedDrugs)
            .AsQueryable();

        // Without a CenterId, the reception is looked up in every center.
        if (!string.IsNullOrEmpty(request.CenterId))
        {
            query = query.FilterCenter(request.CenterId);
        }

        // Both the reception id and the patient id must match, so another patient's reception
        // reads as not found.
        var reception = await query
            .AsSplitQuery()
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == request.ReceptionId && x.PatientId == request.PatientId);

        if (reception is null)
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");

        var result = new IxlaLixGetReceptionDetailResponse();

        // The vital sign is matched on the reception's CreateDate day, not its ReceptionDate. With
        // no ordering, which record is chosen when a day has several is left to the database.
        var vitalSign = await _context.VitalSigns.AsNoTracking()
            .FirstOrDefaultAsync(x =>
                x.PatientId == reception.PatientId && x.CreateDate.Date == reception.CreateDate.Date);

        var textLaboratory = await _context
            .TextLaboratoryValue
            .Include(x => x.LaboratoryGroup)
            .Where(x => x.PatientId == reception.PatientId && x.LaboratoryDate.Date == reception.CreateDate.Date)
            .AsNoTracking()
            .ToListAsync();

        // Grouping includes CreateDate, so values of one lab group entered at two different times
        // form two separate entries.
        var textLaboratories = textLaboratory
            .GroupBy(x => new { x.LaboratoryGroupId, x.LaboratoryGroup.Title, x.CreateDate })
            .ToList();

        if (textLaboratories.Count > 0)
        {
            // The distinct group ids let all labels be fetched in a single query instead of one
            // per group.
            var labGroups = textLaboratories
                .SelectMany(t => t)
                .Select(c => c.LaboratoryGroupId)
                .Distinct()
                .ToList();

            var labGroupLabels = await _context.TextLaboratoryLabel
                .Where(x => labGroups.Contains(x.LaboratoryGroupId))
                .AsNoTracking()
                .ToListAsync();

            foreach (var item in textLaboratories)
            {
                // A group with no label gets null here, and that null goes on to
                // GetTextLaboratoryGroupValues.
                var labGroupLabel = labGroupLabels
                    .FirstOrDefault(x => x.LaboratoryGroupId == item.Key.LaboratoryGroupId);

                var textLab = new IxlaLixGetReceptionDetailResponse.TextLaboratoryDto
                {
                    Title = item.Key.Title,
                    Values = _textLaboratoryService
                        .GetTextLaboratoryGroupValues(item.FirstOrDefault(), labGroupLabel)
                };

                result.TextLaboratories.Add(textLab);
            }
        }

        if (vitalSign is not null)
        {
            // No vital sign leaves result.VitalSign as the response creates it.
            result.VitalSign = _mapper.Map<IxlaLixGetReceptionDetailResponse.VitalSignDto>(vitalSign);
        }


        if (reception.PrescribedDrugs.Any())
        {
            result.PrescribeDrugs.AddRange(
                reception.PrescribedDrugs.Select(pd => new IxlaLixGetReceptionDetailResponse.PrescribeDrugDto()
                {
                    Name = pd.DrugTitle
                }));
        }

        // Prescribed labs are named by their LOINC code, while drugs above use their title.
        if (reception.PrescribedLaboratories.Any())
        {
            result.PrescribeLabs.AddRange(
                reception.PrescribedLaboratories.Select(pl => new IxlaLixGetReceptionDetailResponse.PrescribeLabDto()
                {
                    Name = pl.LoincCode
                }));
        }

        return result;
    }
}
