/*
 * Manages doctor records for the current clinic or office: creating doctors (singly, from a
 * Salamat sign-up, or in bulk from a spreadsheet), updating them, toggling their department links,
 * and reading them back in several shapes. Most methods resolve the current center once through
 * _centerService.GetCenterId() and use its ClinicId and OfficeId to filter department links,
 * custom ids, center info and the per-insurer credential settings. Writes go through the shared
 * ApplicationDbContext. The private upsert helpers only stage changes, so the public caller's
 * SaveChangesAsync and transaction commit decide when they persist. AddAsync is the core creation
 * path: the Salamat sign-up calls it inside its own transaction, and the spreadsheet import lets
 * it open one transaction per row.
 */
using Microsoft.EntityFrameworkCore.Storage;
using OfficeOpenXml;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.Bank;
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.DoctorDepartment;
using VelraNo.Application.DTOs.Requests.InsuranceFunds;
using VelraNo.Application.DTOs.Requests.Integration;
using VelraNo.Application.DTOs.Requests.Office;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Domain.Entities.RecentlyAdded;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace VelraNo.Infrastructure.Services;

public class DoctorService : IDoctorService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IUserService _userService;
    private readonly IMapper _mapper;
    private readonly IAlbenorLogService _log;
    private readonly IIntegrateService _integrateService;
    private readonly IOfficeService _officeService;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ICenterSettingService _centerSettingService;
    private readonly IBankService _bankService;
    private readonly IDepartmentService _departmentService;
    private readonly IReceptionBankService _receptionBankService;
    private readonly ISmsService _smsService;
    private readonly IInsuranceFundsService _insuranceFundsService;
    private readonly IDoctorCenterService _service;
    private readonly ICenterServiceDetailService _centerServiceDetailService;
    private readonly ICenterService _centerService;
    private readonly IWalletService _walletService;
    private readonly ILicenseService _licenseService;
    private readonly IDoctorDepartmentService _doctorDepartmentService;
    private readonly ICustomIdService _customIdService;
    private readonly IStaticDataService _staticDataService;

    public DoctorService(ApplicationDbContext context, IUserService userService, IMapper mapper, IAlbenorLogService log, IIntegrateService integrateService, IOfficeService officeService, IUnitOfWork unitOfWork, ICenterSettingService centerSettingService, IBankService bankService, IDepartmentService departmentService, IReceptionBankService receptionBankService, ISmsService smsService, IInsuranceFundsService insuranceFundsService, IDoctorCenterService service, ICenterServiceDetailService centerServiceDetailService, ICenterService centerService, IWalletService walletService, ILicenseService licenseService, IDoctorDepartmentService doctorDepartmentService, ICustomIdService customIdService, IStaticDataService staticDataService)
    {
        _context = context;
        _userService = userService;
        _mapper = mapper;
        _log = log;
        _integrateService = integrateService;
        _officeService = officeService;
        _unitOfWork = unitOfWork;
        _centerSettingService = centerSettingService;
        _bankService = bankService;
        _departmentService = departmentService;
        _receptionBankService = receptionBankService;
        _smsService = smsService;
        _insuranceFundsService = insuranceFundsService;
        _service = service;
        _centerServiceDetailService = centerServiceDetailService;
        _centerService = centerService;
        _walletService = walletService;
        _licenseService = licenseService;
        _doctorDepartmentService = doctorDepartmentService;
        _customIdService = customIdService;
        _staticDataService = staticDataService;
    }

    /// <summary>
    /// Creates a new doctor or reuses an existing one, links it to the current center, and returns
    /// the Doctor entity. With useTransaction false no transaction is opened here and the license
    /// check and commit are skipped, so the caller's open transaction on the same context covers
    /// the writes, as AddDoctorWithSalamatInfoAsync does. Validation runs first, before any
    /// transaction, so an unknown expertise id throws without touching the database.
    /// </summary>
    public async Task<Doctor> AddAsync(CreateDoctorDto doctorDto, bool useTransaction = true)
    {
        Ensure.ArgumentNotNull(doctorDto, nameof(doctorDto));
        await ValidateDoctorInfoAsync(doctorDto);

        IDbContextTransaction transaction = null;
        var centerInfo = _centerService.GetCenterId();

        if (useTransaction)
        {
            transaction = await _context.Database.BeginTransactionAsync();
        }

        // The doctor is looked up by national code across all centers, so a doctor already
        // registered elsewhere is reused rather than duplicated. The loaded entity stays tracked.
        var existingDoctor = await _context.Doctors.FirstOrDefaultAsync(d => d.User.NationalCode == doctorDto.User.NationalCode);

        // Only the user's type rows for the current clinic and office are loaded, so the
        // Doctor-type check below ignores roles held in other centers.
        var existingUser = await _context.Users.Include(x => x.UserTypes.Where(u => u.ClinicId == centerInfo.ClinicId && u.OfficeId == centerInfo.OfficeId))
            .FirstOrDefaultAsync(x => x.NationalCode == doctorDto.User.NationalCode);


        Doctor doctor = existingDoctor ?? _mapper.Map<Doctor>(doctorDto.Doctor);

        // This is true only when a user with this national code exists and has no Doctor type in
        // this center. In that case the user is reused and just gains the role. A missing user, or
        // one that already holds the Doctor type here, falls to the else branch.
        var doctorTypeNotExist = existingUser != null && existingUser.UserTypes.All(x => x.UserTypeId != AppUserType.Doctor);

        if (doctorTypeNotExist)
        {
            var doctorUserType = new UserType()
            {
                UserId = existingUser.Id,
                UserTypeId = AppUserType.Doctor,
            };

            doctorUserType.SetCenter(centerInfo);

            doctor.UserId = existingUser.Id;
            _context.UserType.Add(doctorUserType);
        }
        else
        {
            // Every other case creates a user through IUserService with the type forced to Doctor,
            // overriding whatever the DTO carried. The spreadsheet import sends Patient, which
            // ends up as Doctor here.
            doctorDto.User.UserType = AppUserType.Doctor;
            var user = await _userService.AddAsync(doctorDto.User);
            doctor.UserId = user.Id;
        }

        if (!string.IsNullOrEmpty(doctorDto.Doctor.Signature))
        {
            // The signature arrives as Base64 text, and Convert.FromBase64String throws
            // FormatException on malformed input. An empty value leaves any stored signature
            // unchanged here, unlike UpdateAsync.
            doctor.Signature = Convert.FromBase64String(doctorDto.Doctor.Signature);
        }

        // The wallet is created before the doctor is saved, because it needs only the user id,
        // which either branch above has already set.
        await _walletService.CreateAsync(userId: doctor.UserId, balance: 0);

        if (existingDoctor == null)
        {
            _context.Doctors.Add(doctor);
        }

        // This first save assigns doctor.Id, which the custom id, center info, department link and
        // insurer settings below all need.
        await _context.SaveChangesAsync();

        await _customIdService.AddNewDoctorIdAsync(new GetCustomIdObj(doctor.Id));

        await UpdateDoctorCenterInfoAsync(doctor.Id, doctorDto.Doctor);

        // assign department to doctor
        if (doctorDto.DepartmentId.HasValue)
        {
            // When existingDoctor is set, doctor is that same entity, so both sides of the ??
            // yield the same id.
            _context.DoctorDepartments.Add(new DoctorDepartment()
            {
                DoctorId = existingDoctor?.Id ?? doctor.Id,
                DepartmentId = doctorDto.DepartmentId.Value
            });
        }

        // Each insurer helper stages a row only when both username and password are non-blank. The
        // second save below persists these rows together with the department link and the center
        // info.
        await UpdateSalamatSettingAsync(doctor.Id, doctorDto.Doctor.SalamatUsername, doctorDto.Doctor.SalamatPassword, centerInfo);
        await UpdateTaminSettingAsync(doctor.Id, doctorDto.Doctor.TaminServiceDeliveryUsername, doctorDto.Doctor.TaminServiceDeliveryPassword, centerInfo);
        await UpdateArmedForcesSettingAsync(doctor.Id, doctorDto.Doctor.ArmedForceUsername, doctorDto.Doctor.ArmedForcePassword, centerInfo);
        await _context.SaveChangesAsync();

        await _log.AddLogsAsync(new AddLogDto()
        {
            LogType = PrilalorLogType.AddDoctor,
            DoctorId = doctor.Id
        });

        if (transaction != null)
        {


            // The license check runs inside the transaction after all writes, so if it throws,
            // CommitAsync is not reached and the doctor, user, wallet and links are not committed.
            // When the caller supplied the transaction (useTransaction false), this check is
            // skipped entirely.
            await _licenseService.CenterCanAddUserAsync(centerInfo, isDoctorPage: true);
            //همه چیز درست بود پس ذخیره می کنیم
            await transaction.CommitAsync();
            await transaction.DisposeAsync();
        }

        // Any exception from the integration call or its follow-up save is caught and discarded,
        // so the doctor is still returned.
        try
        {
            // The automation employee is created only when the else branch above made a new user,
            // not when an existing user merely gained the Doctor role. Gender collapses to Male
            // for anything other than Female, the login is the national code and the password is
            // the mobile number.
            if (!doctorTypeNotExist)
            {
                var response = await _integrateService.AddAutomationEmployeeAsync(new AddIntegrationEmployeeDto()
                {
                    FirstName = doctorDto.User.FirstName,
                    LastName = doctorDto.User.LastName,
                    Gender = doctorDto.User.Gender == Gender.Female ? Gender.Female : Gender.Male,
                    BirthDate = doctorDto.User.BirthDate,
                    NationalCode = doctorDto.User.NationalCode,
                    WebSite = doctorDto.User.WebSite,
                    Phone = doctorDto.User.PhoneNumber,
                    Mobile = doctorDto.User.Mobile,
                    PersonalCode = doctorDto.Doctor.MedicalSystemCode,
                    MarriedCode = MarriedStatus.Single,
                    FatherName = doctorDto.User.FatherName,
                    EmailTitle = doctorDto.User.Email,
                    IsActive = true,
                    EducationCode = Degree.Doctoral,
                    UserName = doctorDto.User.NationalCode,
                    Password = doctorDto.User.Mobile,
                    DisplayJob = "پزشک"
                });

                // The user and doctor are reloaded by id and updated with the credentials sent and
                // the returned EmployeeJobId. When AddAsync owns the transaction, this save
                // happens after the commit.
                var user = await _context.Users.SingleAsync(x => x.Id == doctor.UserId);
                user.IsSyncWithAutomation = true;

                var savedDoctor = await _context.Doctors.SingleAsync(x => x.Id == doctor.Id);
                savedDoctor.AutomationUsername = doctorDto.User.NationalCode;
                savedDoctor.AutomationPassword = doctorDto.User.Mobile;
                savedDoctor.AutomationEmployeeJobId = response.EmployeeJobId;

                await _context.SaveChangesAsync();
            }
        }
        catch { }
        return doctor;
    }

    /// <summary>
    /// Loads one untracked doctor with expertise, user and only this center's Salamat, Tamin and
    /// armed-forces settings. AsSplitQuery makes EF Core issue separate SQL for each included
    /// collection instead of one joined result. Throws BadRequestException when the id is unknown.
    /// It then copies the center-specific employment type, personnel number and insurance number
    /// onto the response; these are empty strings when the doctor has no DoctorCenterInfo row here.
    /// </summary>
    public async Task<SingleDoctorResponse> GetDoctorAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var doctor = await _context.Doctors
            .Include(x => x.Expertise)
            .Include(x => x.User)
            .Include(x => x.SalamatDoctorSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.TaminDoctorSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.ArmedForcesSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId)).AsNoTracking()
            .AsSplitQuery().FirstOrDefaultAsync(x => x.Id == id);

        if (doctor == null)
        {
            throw new BadRequestException("پزشک مورد نظر یافت نشد");
        }

        var data = _mapper.Map<SingleDoctorResponse>(doctor);

        var doctorCenterInfo = await GetDoctorCenterInfoAsync(id);
        data.EmploymentType = doctorCenterInfo.EmploymentType;
        data.PersonnelNumber = doctorCenterInfo.PersonnelNumber;
        data.InsuranceNumber = doctorCenterInfo.InsuranceNumber;
        return data;
    }

    /// <summary>
    /// The list is built from DoctorDepartment rows in the current center. A doctor with no
    /// department link here is absent, and a doctor with several links yields several rows before
    /// deduplication.
    /// </summary>
    public async Task<IEnumerable<DoctorListResponse>> GetDoctorsAsync(GetDoctorsDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();

        // request.IsDelete, when given, filters individual links, not doctors; the IsDelete
        // reported on each item is recomputed further down.
        var doctorsQuery = _context.DoctorDepartments
            .WhereIf(request.IsDelete != null, x => x.IsDelete == request.IsDelete)
            .Include(x => x.Doctor)
            .ThenInclude(x => x.CustomDoctorIds)
            .Include(x => x.Doctor)
            .ThenInclude(x => x.User)
            .Include(x => x.Doctor)
            .ThenInclude(x => x.Expertise)
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId);

        if (request.Id != null)
        {
            doctorsQuery = doctorsQuery.Where(x => x.DoctorId == request.Id);
        }

        if (request.CustomId != null)
        {
            // Custom ids are kept per center, so the match also requires the current clinic and
            // office.
            doctorsQuery = doctorsQuery.Where(x => x.Doctor.CustomDoctorIds.Any(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId && c.CustomId == request.CustomId));
        }

        var doctors = await doctorsQuery
            .Select(x => new DoctorDbSelect
            {
                Doctor = x.Doctor,
                IsDelete = x.IsDelete,
                CustomDoctorId = x.Doctor.CustomDoctorIds.FirstOrDefault(c => c.DoctorId == x.DoctorId && c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId),
                DefaultRoomId = x.DefaultRoomId
            })
            .OrderByDescending(x => x.CustomDoctorId).ToListAsync();

        var response = _mapper.Map<List<DoctorListResponse>>(doctors);

        // Ordering by CustomId descending before DistinctBy decides which row survives for each
        // doctor, since DistinctBy keeps the first occurrence of each Id.
        var result = response.OrderByDescending(x => x.CustomId).DistinctBy(x => x.Id).ToList();

        foreach (var item in result)
        {
            // A doctor is reported deleted only when every one of its department links in this
            // center is deleted. For example, links A (deleted) and B (active) give false. This
            // issues one query per listed doctor.
            item.IsDelete = await _context.DoctorDepartments.Where(c => c.DoctorId == item.Id && c.Department.ClinicId == centerInfo.ClinicId && c.Department.OfficeId == centerInfo.OfficeId).AllAsync(x => x.IsDelete);
        }

        return result;
    }

    /// <summary>
    /// Flips all of a doctor's department links in the current center together, using the first
    /// loaded link's state as the reference.
    /// </summary>
    public async Task ToggleDoctorStateAsync(int doctorId)
    {
        await _unitOfWork.BeginTransactionAsync();

        var centerInfo = _centerService.GetCenterId();

        var doctorDepartments = await _context.DoctorDepartments.Where(c => c.Department.ClinicId == centerInfo.ClinicId && c.Department.OfficeId == centerInfo.OfficeId && c.DoctorId == doctorId).ToListAsync();

        if (doctorDepartments.Any())
        {
            // Every link is set to the opposite of the first link's flag, so mixed states become
            // uniform. For example, links [deleted, active] start from deleted, so both become
            // active.
            var isDeleteStatue = doctorDepartments.FirstOrDefault().IsDelete;

            foreach (var doctorDepartment in doctorDepartments)
            {
                if (isDeleteStatue)
                {
                    doctorDepartment.IsDelete = false;
                }
                else
                {
                    doctorDepartment.IsDelete = true;
                }
            }
        }

        // Save, license check and commit run even when the doctor has no links here, in which case
        // nothing changes. The license check runs before commit, so if it throws, the toggle is
        // not committed.
        await _context.SaveChangesAsync();

        await _licenseService.CenterCanAddUserAsync(centerInfo, isDoctorPage: true);
        await _unitOfWork.CommitTransactionAsync();


        // The log entry is written after the commit, so a failure while logging cannot undo the
        // toggle.
        await _log.AddLogsAsync(new AddLogDto()
        {
            LogType = PrilalorLogType.UpdateDoctorTimeTableFullLog,
            DoctorId = doctorId,
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId,
        });
    }

    /// <summary>
    /// Loads the doctor the same way as GetDoctorAsync but keyed by user id. The employment type,
    /// personnel number and insurance number are not filled from DoctorCenterInfo.
    /// </summary>
    public async Task<SingleDoctorResponse> GetDoctorByUserIdAsync(int userId)
    {
        var centerInfo = _centerService.GetCenterId();

        var doctor = await _context.Doctors
            .Include(x => x.Expertise)
            .Include(x => x.User)
            .Include(x => x.SalamatDoctorSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.TaminDoctorSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.ArmedForcesSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId)).AsNoTracking()
            .AsSplitQuery().FirstOrDefaultAsync(x => x.UserId == userId);

        if (doctor == null)
        {
            throw new BadRequestException("پزشک مورد نظر یافت نشد");
        }

        var data = _mapper.Map<SingleDoctorResponse>(doctor);
        return data;
    }

    /// <summary>
    /// Keyed by the user's national code and otherwise identical to GetDoctorAsync, including the
    /// merge of the center info.
    /// </summary>
    public async Task<SingleDoctorResponse> GetDoctorByNationalCodeAsync(string nationalCode)
    {
        var centerInfo = _centerService.GetCenterId();

        var doctor = await _context.Doctors
            .Include(x => x.Expertise)
            .Include(x => x.User)
            .Include(x => x.SalamatDoctorSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.TaminDoctorSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.ArmedForcesSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId)).AsNoTracking()
            .AsSplitQuery().FirstOrDefaultAsync(x => x.User.NationalCode == nationalCode);

        if (doctor == null)
        {
            throw new BadRequestException("پزشک مورد نظر یافت نشد");
        }

        var data = _mapper.Map<SingleDoctorResponse>(doctor);

        var doctorCenterInfo = await GetDoctorCenterInfoAsync(doctor.Id);
        data.EmploymentType = doctorCenterInfo.EmploymentType;
        data.PersonnelNumber = doctorCenterInfo.PersonnelNumber;
        data.InsuranceNumber = doctorCenterInfo.InsuranceNumber;
        return data;
    }

    /// <summary>
    /// Resolves a doctor by custom id without consulting the current center. A supplied ClinicId
    /// restricts the match to that clinic; otherwise the OfficeId from the parameters is used. The
    /// first match wins when several doctors share the custom id in that scope.
    /// </summary>
    public async Task<SingleDoctorResponse> GetDoctorByCustomIdAsync(GetByCustomIdParams getByCustomId)
    {
        Ensure.ArgumentNotNull(getByCustomId, nameof(getByCustomId));

        Doctor doctor;

        if (getByCustomId.ClinicId.HasValue)
        {
            doctor = await _context.Doctors.Include(x => x.User)
                .Where(x => x.CustomDoctorIds.Any(m => m.CustomId == getByCustomId.CustomId && m.ClinicId == getByCustomId.ClinicId))
                .AsNoTracking().FirstOrDefaultAsync();
        }
        else
        {
            doctor = await _context.Doctors.Include(x => x.User)
                .Where(x => x.CustomDoctorIds.Any(m => m.CustomId == getByCustomId.CustomId && m.OfficeId == getByCustomId.OfficeId))
                .AsNoTracking().FirstOrDefaultAsync();
        }

        if (doctor == null)
        {
            throw new BadRequestException("پزشک مورد نظر یافت نشد");
        }

        return _mapper.Map<SingleDoctorResponse>(doctor);
    }

    /// <summary>
    /// The Salamat username and password must exactly match a row in DoctorSalamatInfoTemps;
    /// otherwise BadRequestException is thrown before any write. The method then creates, under the
    /// one transaction opened here: the doctor through AddAsync, a new office, a department in that
    /// office, the doctor-department link, an office bank toggled for reception, and center
    /// settings.
    /// </summary>
    public async Task<Doctor> AddDoctorWithSalamatInfoAsync(AddDoctorWithSalamatInfoDto doctorDto, bool useTransaction = true)
    {
        Ensure.ArgumentNotNull(doctorDto, nameof(doctorDto));

        if (!await _context.DoctorSalamatInfoTemps.AnyAsync(x => x.SalamatUsername == doctorDto.DoctorInfo.Doctor.SalamatUsername && x.SalamatPassword == doctorDto.DoctorInfo.Doctor.SalamatPassword))
        {
            throw new BadRequestException("اطلاعات وارد شده . با اطلاعات دریافتی از بیمه سلامت مطابقت ندارد");
        }

        IDbContextTransaction transaction = null;

        if (useTransaction)
        {
            transaction = await _context.Database.BeginTransactionAsync();
        }

        // Passing false keeps AddAsync inside this transaction, which also skips its license
        // check.
        var doctor = await AddAsync(doctorDto.DoctorInfo, false);
        var office = await _officeService.AddAsync(new OfficeDto()
        {
            Title = $"مطب پزشک {doctorDto.DoctorInfo.User.FirstName} {doctorDto.DoctorInfo.User.LastName}",
            CityId = doctorDto.CityId,
            PrimaryPhoneNumber = doctorDto.DoctorInfo.User.Mobile,
            SecondaryPhoneNumber = doctorDto.DoctorInfo.User.Mobile
        });

        var department = await _departmentService.CreateForAppAsync("مرکزی", new BaseCenterDto()
        {
            OfficeId = office.Id,
        });

        await _doctorDepartmentService.CreateAsync(new CreateDoctorDepartmentDto()
        {
            DepartmentId = department.Id,
            DoctorId = doctor.Id
        });

        var bank = await _bankService.AddAsync(new BankDto()
        {
            OwnerId = office.Id,
            OwnerType = BankOwnerType.OfficineBanks,
        }, false);

        // The new office is passed explicitly as the center for the reception-bank toggle.
        await _receptionBankService.ToggleAsync(bank.Id, new BaseCenterDto() { OfficeId = office.Id });

        await _centerSettingService.UpdateCenterSettingAsync(new CenterSettingDto()
        {
            AddAutoVisitInReception = true,
            CheckHasMetric = true,
            AskToPrintReceptionFactor = true,
        }, null);

        try
        {
            // A failure to send the SMS is ignored so the registration still commits. The pattern
            // values are the user name and password from the DTO.
            await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto()
            {
                OfficeId = office.Id,
                PatternType = SmsPatternType.RegisterNewDoctor,
                Mobile = doctorDto.DoctorInfo.User.Mobile,
                PatternValues = new[] { doctorDto.DoctorInfo.User.UserName, doctorDto.DoctorInfo.User.Password },
                IsCenterSms = true
            });
        }
        catch { }

        // The commit happens only when this method opened the transaction; otherwise the caller's
        // transaction governs.
        if (transaction != null)
        {
            await transaction.CommitAsync();
            await transaction.DisposeAsync();
        }

        return doctor;
    }

    /// <summary>
    /// Updates a doctor's user, doctor fields, center info, signature and insurer credentials in
    /// one transaction. The doctor must match both the doctor id and the user id in the DTO, so a
    /// mismatched pair throws BadRequestException before the transaction starts.
    /// </summary>
    public async Task UpdateAsync(UpdateDoctorDto doctorDto)
    {
        Ensure.ArgumentNotNull(doctorDto, nameof(doctorDto));

        await ValidateDoctorInfoAsync(doctorDto);

        var centerInfo = _centerService.GetCenterId();

        var doctor = await _context.Doctors.FirstOrDefaultAsync(x => x.Id == doctorDto.Doctor.Id && x.UserId == doctorDto.User.Id);

        if (doctor == null)
        {
            throw new BadRequestException("اطلاعات پزشک یافت نشد");
        }

        var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            await _userService.UpdateAsync(doctorDto.User);
            // AutoMapper copies onto the tracked entity, so the save below picks up the changes.
            _mapper.Map(doctorDto.Doctor, doctor);
            await UpdateDoctorCenterInfoAsync(doctor.Id, doctorDto.Doctor);

            // Unlike AddAsync, an empty signature here clears the stored one.
            if (!string.IsNullOrEmpty(doctorDto.Doctor.Signature))
            {
                doctor.Signature = Convert.FromBase64String(doctorDto.Doctor.Signature);
            }
            else
            {
                doctor.Signature = null;
            }

            // Blank credentials leave an existing setting untouched rather than removing it.
            await UpdateSalamatSettingAsync(doctor.Id, doctorDto.Doctor.SalamatUsername, doctorDto.Doctor.SalamatPassword, centerInfo);
            await UpdateTaminSettingAsync(doctor.Id, doctorDto.Doctor.TaminServiceDeliveryUsername, doctorDto.Doctor.TaminServiceDeliveryPassword, centerInfo);
            await UpdateArmedForcesSettingAsync(doctor.Id, doctorDto.Doctor.ArmedForcesUsername, doctorDto.Doctor.ArmedForcesPassword, centerInfo);

            await _context.SaveChangesAsync();

            await _log.AddLogsAsync(new AddLogDto()
            {
                LogType = PrilalorLogType.EditDoctor,
                DoctorId = doctor.Id
            });

            // The license check runs before the commit, so if it fails the edit stays uncommitted.
            await _licenseService.CenterCanAddUserAsync(centerInfo, isDoctorPage: true);
            await transaction.CommitAsync();
        }
        finally
        {
            // Disposing an uncommitted EF Core transaction rolls it back, so any exception above
            // discards all staged changes.
            if (transaction != null)
            {

                await transaction.DisposeAsync();
            }
        }
    }
    /// <summary>
    /// Makes sure the given clinic or office offers a service of the requested group and that the
    /// doctor is linked to it, creating either piece when missing. Returns the center service
    /// detail.
    /// </summary>
    public async Task<CenterServiceDetail> AddAutoDoctorCenterServiceAsync(AddAutoDoctorCenterServiceDto addAutoDoctorCenterService)
    {
        Ensure.ArgumentNotNull(addAutoDoctorCenterService, nameof(addAutoDoctorCenterService));

        var percentTaminPercent = 100;

        // The request's Type enum is compared with ServiceDetail.GroupId as an int.
        var centerService = await _context.CenterServiceDetails.AsNoTracking().FirstOrDefaultAsync(x => x.ServiceDetail.GroupId == (int)addAutoDoctorCenterService.Type && x.ClinicId == addAutoDoctorCenterService.ClinicId && x.OfficeId == addAutoDoctorCenterService.OfficeId);
        if (centerService == null)
        {
            var serviceDetail = await _context.ServiceDetails.FirstOrDefaultAsync(x => x.GroupId == (int)addAutoDoctorCenterService.Type);
            if (serviceDetail == null)
            {
                throw new BadRequestException($"خدمتی با نوع {addAutoDoctorCenterService.Type} در سیستم به ثبت نرسید است با پشتیبانی تماس حاصل نمایید");
            }

            // Uses the insurance fund with InsuranceId 1, creating it when absent, because
            // AddCenterServiceDto needs a fund id.
            var insuranceFund = await _context.InsuranceFunds.FirstOrDefaultAsync(x => x.InsuranceId == 1);
            if (insuranceFund == null)
            {
                insuranceFund = await _insuranceFundsService.AddAsync(new AddInsuranceFundDto()
                {
                    InsuranceId = 1,
                    Name = "اصلی"
                });
            }

            // Default pricing: a fixed cost of 1000 paid fully by the patient, with zero insurance
            // share, discount and ceiling.
            var addCenterServiceDto = new AddCenterServiceDto()
            {
                ServiceDetailId = serviceDetail.Id,
                ClinicId = addAutoDoctorCenterService.ClinicId,
                OfficeId = addAutoDoctorCenterService.OfficeId,
                ServiceCost = 1000,
                PaymentMethod = ComputingDoctorServiceAmountType.FixedAmount,
                InsurancePaymentCeiling = 0,
                PatientPercent = 100,
                DiscountPercent = 0,
                InsurancePercent = 0,
                InsuranceFundsId = insuranceFund.Id
            };

            centerService = await _centerServiceDetailService.AddAsync(addCenterServiceDto);
        }

        // The check for an existing link matches only service detail and doctor, not clinic or
        // office, so a link made in another center also counts.
        var doctorCenterService = await _context.DoctorCenterServices.AsNoTracking().FirstOrDefaultAsync(x => x.ServiceDetailId == centerService.ServiceDetailId && x.DoctorId == addAutoDoctorCenterService.DoctorId);

        if (doctorCenterService == null)
        {
            await _service.AddDoctorCenterServiceAsync(new AddDoctorCenterServiceDto()
            {
                CenterServices = new DoctorCenterServiceDto[]
                {
                    new DoctorCenterServiceDto()
                    {
                        // Under the percentage method the doctor receives percentTaminPercent,
                        // which is 100 percent of the service.
                        ServiceDetailId = centerService.ServiceDetailId,
                        DoctorFinancialPercent = percentTaminPercent,
                        PaymentMethod = CenterServicePaymentMethodForProvider.Percentage
                    }
                },
                DoctorId = addAutoDoctorCenterService.DoctorId,
                ClinicId = addAutoDoctorCenterService.ClinicId,
                OfficeId = addAutoDoctorCenterService.OfficeId,
            });

        }

        // When the service already existed, this is the untracked entity loaded above.
        return centerService;
    }

    /// <summary>
    /// Returns the doctor whose department link in the current center is flagged
    /// TechnicalAssistant. The query has no ordering, so with several such links which one is
    /// returned is not fixed. Throws BadRequestException when no link is flagged.
    /// </summary>
    public async Task<SingleDoctorResponse> GetTechnicalAssistantAsync()
    {
        var centerInfo = _centerService.GetCenterId();

        var doctor = await _context.DoctorDepartments
            .Include(x => x.Doctor).ThenInclude(x => x.Expertise)
            .Include(x => x.Doctor).ThenInclude(x => x.User)
            .Include(x => x.Doctor).ThenInclude(x => x.SalamatDoctorSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Include(x => x.Doctor).ThenInclude(x => x.TaminDoctorSettings.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Where(x => x.Department.OfficeId == centerInfo.OfficeId && x.Department.ClinicId == centerInfo.ClinicId && x.TechnicalAssistant)
            .Select(x => x.Doctor)
            .FirstOrDefaultAsync();


        if (doctor == null)
        {
            throw new BadRequestException("در این مرکز مسئول فنی مشخص نشده است");
        }

        return _mapper.Map<SingleDoctorResponse>(doctor);
    }

    /// <summary>
    /// Accepts both the create and the update DTOs by reading Doctor.ExpertiseId through dynamic; a
    /// DTO without that member fails at run time with a binder exception. Throws
    /// BadRequestException when no Expertise row has that id.
    /// </summary>
    private async Task ValidateDoctorInfoAsync(object doctorDto)
    {
        if (doctorDto == null) throw new ArgumentNullException(nameof(doctorDto));

        var expertiseId = (int)((dynamic)doctorDto).Doctor.ExpertiseId;
        if (!await _context.Expertise.AnyAsync(x => x.Id == expertiseId))
        {
            throw new BadRequestException("کد تخصص وارد شده صحیح نمی باشد");
        }
    }

    /// <summary>
    /// Turns every MunicipalityDoctorGroup value into an Id/Title pair using its display name.
    /// Cast&lt;int&gt; requires the enum's underlying type to be int.
    /// </summary>
    public IEnumerable<SelectListItemDto> GetMunicipalityDoctorGroupTypes()
    {
        return Enum.GetValues(typeof(MunicipalityDoctorGroup))
            .Cast<int>()
            .Select(p => new SelectListItemDto
            {
                Id = p,
                Title = ((MunicipalityDoctorGroup)p).GetDisplayName()
            })
            .ToList();
    }

    /// <summary>
    /// Lists doctors with at least one non-deleted department link in the current center. The name
    /// filter matches a substring of first name, last name or medical system code. The department
    /// filter requires an active link to that department here. Each title is first name, a space,
    /// then last name.
    /// </summary>
    public async Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name, int? departmentId = null)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = _context.Doctors.Where(x => x.DoctorDepartments.Any(d => d.Department.ClinicId == centerInfo.ClinicId && d.Department.OfficeId == centerInfo.OfficeId && !d.IsDelete));

        if (!string.IsNullOrWhiteSpace(name))
        {
            query = query.Where(x => x.User.FirstName.Contains(name) || x.User.LastName.Contains(name) || x.MedicalSystemCode.Contains(name));
        }

        if (departmentId != null)
        {
            query = query
                .Where(x => x.DoctorDepartments
                    .Any(d => d.DepartmentId == departmentId && d.Department.ClinicId == centerInfo.ClinicId && d.Department.OfficeId == centerInfo.OfficeId && !d.IsDelete));
        }

        return await query.Select(x => new SelectListItemDto()
        {
            Id = x.Id,
            Title = x.User.FirstName + " " + x.User.LastName
        }).ToListAsync();
    }

    /// <summary>
    /// Creates or updates the doctor's employment type, insurance number and personnel number for
    /// the current center. Nothing is saved here; AddAsync and UpdateAsync persist the change with
    /// their next SaveChangesAsync.
    /// </summary>
    private async Task UpdateDoctorCenterInfoAsync(int doctorId, IDoctorCenterInfo doctorCenterInfo)
    {
        var centerInfo = _centerService.GetCenterId();
        var setting = await _context.DoctorCenterInfos
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.DoctorId == doctorId);

        if (setting == null)
        {
            setting = new DoctorCenterInfo
            {
                DoctorId = doctorId,
                EmploymentType = doctorCenterInfo.EmploymentType,
                InsuranceNumber = doctorCenterInfo.InsuranceNumber,
                PersonnelNumber = doctorCenterInfo.PersonnelNumber
            };

            setting.SetCenter(centerInfo);

            _context.DoctorCenterInfos.Add(setting);
        }
        else
        {
            setting.EmploymentType = doctorCenterInfo.EmploymentType;
            setting.InsuranceNumber = doctorCenterInfo.InsuranceNumber;
            setting.PersonnelNumber = doctorCenterInfo.PersonnelNumber;
        }
    }

    /// <summary>
    /// Stages a create or update of the armed-forces credentials for this doctor and center, and
    /// returns with no change when either value is blank. No save is made here.
    /// </summary>
    private async Task UpdateArmedForcesSettingAsync(int doctorId, string username, string password, BaseCenterDto centerInfo)
    {
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
        {
            return;
        }

        var setting = await _context.ArmedForcesDoctorSettings
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(s => s.DoctorId == doctorId);

        if (setting == null)
        {
            _context.ArmedForcesDoctorSettings.Add(new ArmedForcesDoctorSetting
            {
                Username = username,
                Password = password,
                DoctorId = doctorId,
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
            });
        }
        else
        {
            setting.Username = username;
            setting.Password = password;
        }
    }

    /// <summary>
    /// Follows the same pattern as the armed-forces helper, writing the Tamin service-delivery
    /// username and password for the given center.
    /// </summary>
    private async Task UpdateTaminSettingAsync(int doctorId, string username, string password, BaseCenterDto centerInfo)
    {
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
        {
            return;
        }

        var setting = await _context.TaminDoctorSettings
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(s => s.DoctorId == doctorId);

        if (setting == null)
        {
            _context.TaminDoctorSettings.Add(new TaminDoctorSetting
            {
                ServiceDeliveryUsername = username,
                ServiceDeliveryPassword = password,
                DoctorId = doctorId,
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId
            });
        }
        else
        {
            setting.ServiceDeliveryUsername = username;
            setting.ServiceDeliveryPassword = password;
        }
    }

    /// <summary>
    /// Follows the same pattern for Salamat, writing DoctorUsername and DoctorPassword for the
    /// given center.
    /// </summary>
    private async Task UpdateSalamatSettingAsync(int doctorId, string username, string password, BaseCenterDto centerInfo)
    {
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
        {
            return;
        }

        var setting = await _context.SalamatDoctorSettings
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(s => s.DoctorId == doctorId);

        if (setting == null)
        {
            _context.SalamatDoctorSettings.Add(new SalamatDoctorSetting
            {
                DoctorUsername = username,
                DoctorPassword = password,
                DoctorId = doctorId,
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId
            });
        }
        else
        {
            setting.DoctorUsername = username;
            setting.DoctorPassword = password;
        }
    }
    /// <summary>
    /// Reads the center-specific fields without tracking. A doctor without a row in this center
    /// yields three empty strings instead of null, so callers can assign the values directly.
    /// </summary>
    private async Task<(string EmploymentType, string InsuranceNumber, string PersonnelNumber)> GetDoctorCenterInfoAsync(int doctorId)
    {
        var centerInfo = _centerService.GetCenterId();
        var setting = await _context.DoctorCenterInfos.AsNoTracking()
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.DoctorId == doctorId);

        if (setting == null)
        {
            return (string.Empty, string.Empty, string.Empty);
        }

        return (setting.EmploymentType, setting.InsuranceNumber, setting.PersonnelNumber);
    }

    /// <summary>
    /// Imports doctors from the first worksheet of an uploaded Excel file into the given department
    /// and returns a message with the number added. A null or zero-length file throws
    /// ArgumentException, and a workbook without sheets throws.
    /// </summary>
    public async Task<string> ImportDoctorFromExcelAsync(IFormFile excelFile, int departmentId)
    {
        if (excelFile == null || excelFile.Length == 0)
            throw new ArgumentException("فایل نامعتبر است.");


        // The upload is buffered in memory and the ExcelPackage is built from that copy.
        using var stream = new MemoryStream();
        await excelFile.CopyToAsync(stream);

        using var package = new ExcelPackage(stream);
        var worksheet = package.Workbook.Worksheets.FirstOrDefault();

        if (worksheet == null)
            throw new Exception("Worksheet یافت نشد.");

        int cnt = 0;
        int row = 2; // شروع از سطر دوم به دلیل هدر

        // Rows are read from row 2 up to the first row whose column A (first name) is empty.
        // Columns 1 to 7 hold first name, last name, gender text, expertise name, medical system
        // code, national code and mobile.
        while (worksheet.Cells[row, 1].Value != null)
        {
            string firstName = worksheet.Cells[row, 1].Text?.Trim();
            string lastName = worksheet.Cells[row, 2].Text?.Trim();
            string genderText = worksheet.Cells[row, 3].Text?.Trim();
            string expertiseName = worksheet.Cells[row, 4].Text?.Trim();
            string medicalSystemCode = worksheet.Cells[row, 5].Text?.Trim();
            string nationalCode = worksheet.Cells[row, 6].Text?.Trim();
            string mobile = worksheet.Cells[row, 7].Text?.Trim();

            // A row whose national code already belongs to a doctor is skipped and not counted.
            if (!await _context.Doctors.AnyAsync(x => x.User.NationalCode == nationalCode))
            {
                // Each new doctor gets the national code as user name and a random password made
                // from 16 bytes, written as 32 hex characters. The Patient user type is replaced
                // with Doctor inside AddAsync when a new user is created.
                CreateDoctorDto cr = new CreateDoctorDto
                {
                    Doctor = new DoctorForCreateDto
                    {
                        MedicalSystemCode = medicalSystemCode,
                        ExpertiseId = await _staticDataService.GetExpertiseIdByName(expertiseName),
                        PersentOfCooperation = 0,
                        ShowInOnlineReserveTime = false,
                        DurationOfVisit = 5,
                        WithoutLogin = false,
                    },
                    User = new UserForCreateDto
                    {
                        FirstName = firstName,
                        LastName = lastName,
                        NationalCode = nationalCode,
                        Mobile = mobile,
                        UserName = nationalCode,
                        Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
                        Gender = _staticDataService.getGender(genderText),
                        UserType = AppUserType.Patient,
                    },
                    DepartmentId = departmentId
                };
                // Each row goes through AddAsync with its own transaction. An exception on a later
                // row stops the import, but the rows before it stay committed.
                await AddAsync(cr);
                cnt++;
            }
            row++;

        }
        return $"تعداد {cnt} پزشک  به پزشکان اضافه شدند";
    }
}
