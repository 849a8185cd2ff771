/*
 * Holds the AccountService dependencies and the main password login. LoginAsync normalizes the
 * credentials and may hand them to the Salamat check, which can end early with a two-step
 * response. Otherwise it finds a local user whose stored hash matches the password. It then
 * follows the same steps as the username logins: activity check, user info, doctors reachable as
 * doctor, secretary or assistant, a masked login log, a LastLogin stamp and a JWT scoped to the
 * user's offices and clinics. The readonly fields set in the constructor are shared by all the
 * partial-class methods, including the username logins and the password change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.Common;
using VelraNo.Shared.AppEnums;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.ExternalServices.EvraFen;
using Microsoft.Extensions.Options;

namespace VelraNo.Infrastructure.Services;
public partial class AccountService : IAccountService, IScopedDependency
{
    /// <summary>
    /// Captured once from IOptions.Value in the constructor and reused for the life of this
    /// instance.
    /// </summary>
    private readonly AppConfiguration _configuration;
    private readonly ApplicationDbContext _context;
    private readonly IJwtService _jwtService;
    private readonly IMapper _mapper;
    private readonly IAlbenorLogService _log;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IDoctorService _doctorService;
    private readonly IAutomationService _automationService;
    private readonly IEPresSalamtServiceApi _salamatApiService;
    private readonly IPatientService _patientService;
    private readonly ISecretaryService _secretaryService;
    private readonly IAssistantService _assistantService;
    private readonly IUserService _userService;
    private readonly IDoctorDepartmentService _doctorDepartmentService;
    private readonly IAssistantDepartmentService _assistantDepartmentService;
    private readonly ISecretaryDepartmentService _secretaryDepartmentService;
    private readonly IEvraFenApiService _evraFenApiService;
    private readonly IDoctorSecretaryService _doctorSecretaryService;
    private readonly IDoctorCenterService _doctorCenterService;
    private readonly IAssistantCenterServiceService _assistantCenterServiceService;
    private readonly IEmployeeService _employeeService;
    private readonly ICacheService _cacheService;
    private readonly ILicenseService _licenseService;

    /// <summary>
    /// Assigns each injected service to its field; the methods in the other partial file rely on
    /// _context, _log, _userService, _jwtService and _mapper set here.
    /// </summary>
    public AccountService(ApplicationDbContext context,
                          IJwtService jwtService,
                          IMapper mapper,
                          IAlbenorLogService log,
                          IHttpContextAccessor httpContextAccessor,
                          IDoctorService doctorService,
                          IAutomationService automationService,
                          IEPresSalamtServiceApi salamatApiService,
                          IPatientService patientService,
                          ISecretaryService secretaryService,
                          IAssistantService assistantService,
                          IOptions<AppConfiguration> options,
                          IUserService userService,
                            IDoctorDepartmentService doctorDepartmentService,
                            IAssistantDepartmentService assistantDepartmentService,
                            ISecretaryDepartmentService secretaryDepartmentService,
                          IEvraFenApiService evraFenApiService,
                          IDoctorSecretaryService doctorSecretaryService,
                          IDoctorCenterService doctorCenterService,
                          IAssistantCenterServiceService assistantCenterServiceService,
                          IEmployeeService employeeService,
                          ICacheService cacheService,
                          ILicenseService licenseService)
    {
        _context = context;
        _jwtService = jwtService;
        _mapper = mapper;
        _log = log;
        _httpContextAccessor = httpContextAccessor;
        _doctorService = doctorService;
        _automationService = automationService;
        _salamatApiService = salamatApiService;
        _patientService = patientService;
        _secretaryService = secretaryService;
        _assistantService = assistantService;
        _userService = userService;
        _doctorDepartmentService = doctorDepartmentService;
        _assistantDepartmentService = assistantDepartmentService;
        _secretaryDepartmentService = secretaryDepartmentService;
        _evraFenApiService = evraFenApiService;
        _doctorSecretaryService = doctorSecretaryService;
        _doctorCenterService = doctorCenterService;
        _assistantCenterServiceService = assistantCenterServiceService;
        _employeeService = employeeService;
        _cacheService = cacheService;
        _licenseService = licenseService;
        _configuration = options.Value;
    }


    public async Task<LoginResponse> LoginAsync(LoginDto request)
    {
        // The null check comes before any property of request is read.
        Ensure.ArgumentNotNull(request, nameof(request));
        // The password goes through PersianToEnglish but is not trimmed or lowercased, while the
        // username is both; these normalized copies feed only the local lookup.
        string password = request.Password.PersianToEnglish();

        string username = request.Username.TrimToLower().PersianToEnglish();

        User? user = null;

        // ورود به عنوان پزشک با اطلاعات سامانه سلامت
        if (request.LoginWithSalamatInfo is true)
        {
            (user, var isTwoStep) = await CheckUserHasSalamatSettingAndGetDoctor(request.Username, request.Password, request.OTP);

            // The Salamat check receives the raw Username and Password, not the normalized copies.
            // A two-step answer returns at once with only IsTwoStep set, so no token, log entry or
            // LastLogin update is made.
            if (isTwoStep is true)
            {
                // مسیر لاگین با دو مرحله
                return new LoginResponse()
                {
                    IsTwoStep = true
                };
            }
        }


        // ??= runs the local lookup only when the Salamat path was skipped or gave no user. All
        // users with the name are loaded first because VerifyPassword runs in memory, and the
        // first whose stored hash matches wins.
        user ??= (await _context.Users.Include(x => x.UserTypes).AsNoTracking()
                        .Where(x => x.UserName == username).ToListAsync()).FirstOrDefault(x => password.VerifyPassword(x.Password));
        if (user is null)
        {
            // The logged password is masked to one asterisk per character; for example, "abc12"
            // becomes "*****". The success log below uses the same masking.
            await _log.AddLogsAsync(new AddLogDto
            {
                LogType = PrilalorLogType.LoginFailed,
                Description = "Username :" + request.Username + " - Password : " + new string(request.Password.Select(_ => '*').ToArray())
            });

            throw new BadRequestException("نام کاربری یا کلمه عبور صحیح نمی باشد");
        }

        // The inactive check runs only after the credentials succeed, and no log entry is written
        // for a rejected account.
        if (!await UserIsActiveAsync(user))
        {
            throw new BadRequestException("حساب کاربری شما غیر فعال شده است . لطفا با پشتیبانی تماس حاصل نمائید");
        }


        UserInfoForLoginResponse userInfo = await _userService.GetUserInfoForLoginAsync(user);

        // لیست پزشکان در دسترس
        List<Doctor> availableDoctors = [];

        // پزشک
        if (user.IsDoctor())
        {
            // Each role appends its doctors to one list. A user with several roles can reach the
            // same doctor more than once, and the DistinctBy in the response removes the repeats.
            var availableDoctorForDr = await _context.Doctors
                .AsNoTracking()
                .Include(x => x.User)
                .Include(x => x.SalamatDoctorSettings)
                .Include(x => x.Expertise)
                .Where(x => x.UserId == user.Id)
                .ToListAsync();

            availableDoctors.AddRange(availableDoctorForDr);
        }


        // منشی
        if (user.IsSecretary())
        {
            // Any over non-deleted DoctorDepartments drops a doctor with no active department, for
            // example one whose only link is deleted or who has no link at all.
            var availableDoctorForSecretary = await _context.DoctorsSecretaries
                .Include(x => x.Doctor).ThenInclude(x => x.User)
                .Include(x => x.Doctor.SalamatDoctorSettings)
                .Include(x => x.Doctor.Expertise)
                .Where(x => x.SecretaryId == user.Id)

                // بدلیل استفاده از تابع CheckExpertiseOfDoctorHasService که نیاز به مشخص شدن دپارتمان پزشک دارد
                .Where(x => x.Doctor.DoctorDepartments.Any(c => !c.IsDelete))

                .Select(x => x.Doctor)
                .AsNoTracking()
                .ToListAsync();

            availableDoctors.AddRange(availableDoctorForSecretary);
        }

        // دستیار
        if (user.IsAssistant())
        {
            // Same shape and filter as the secretary query, reached through DoctorAssistants by
            // AssistantId.
            var availableDoctorForAssistant = await _context.DoctorAssistants
                .Include(x => x.Doctor).ThenInclude(x => x.User)
                .Include(x => x.Doctor.SalamatDoctorSettings)
                .Include(x => x.Doctor.Expertise)
                .Where(x => x.AssistantId == user.Id)

                // بدلیل استفاده از تابع CheckExpertiseOfDoctorHasService که نیاز به مشخص شدن دپارتمان پزشک دارد
                .Where(x => x.Doctor.DoctorDepartments.Any(c => !c.IsDelete))

                .Select(x => x.Doctor)
                .AsNoTracking()
                .ToListAsync();

            availableDoctors.AddRange(availableDoctorForAssistant);
        }



        // SecretaryId is set only for secretary users, so assistant and doctor logins are logged
        // without it.
        await _log.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.Login,
            SecretaryId = user.IsSecretary() ? user.Id : null,
            Description = "Username :" + request.Username + " - Password : " + new string(request.Password.Select(_ => '*').ToArray())
        });


        // Read from the snapshot loaded before the UPDATE below, which does not touch this
        // untracked instance.
        userInfo.IsFirstLogin = user.LastLogin == null;

        // ExecuteSqlAsync sends the interpolated values as SQL parameters.
        await _context.Database
                      .ExecuteSqlAsync($"UPDATE Users SET LastLogin=convert(datetime,{DateTime.Now}) WHERE Id={user.Id}");

        // Office ids from every user type are merged and deduplicated; for example, types that
        // list offices [3, 5] and [5] give [3, 5].
        var officeIds = userInfo.UserTypes
                                  .SelectMany(x => x.Centers.Where(c => c.IsOffice).Select(o => o.Id))
                                  .Distinct()
                                  .ToArray();

        var clinicIds = userInfo.UserTypes
                                  .SelectMany(x => x.Centers.Where(c => c.IsClinic).Select(o => o.Id))
                                  .Distinct()
                                  .ToArray();


        // The token receives both id arrays; either may be empty when the user's types list no
        // center of that kind.
        var token = _jwtService.CreateToken(user, officeIds, clinicIds);


        // Doctors from every role are mapped to DoctorDto and deduplicated by Id, keeping the
        // first entry.
        return new LoginResponse
        {
            Token = new TokenDto { Token = token.Token, ExpiredDate = token.ExpireDate },
            UserInfo = userInfo,
            AvailableDoctors = _mapper.Map<List<DoctorDto>>(availableDoctors)?.DistinctBy(x => x.Id)?.ToList()
        };
    }
}
