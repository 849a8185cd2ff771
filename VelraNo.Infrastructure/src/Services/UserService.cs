/*
 * Creates and edits users, lists the users linked to a center, builds the current user's info and
 * checks for super admin rights. The current user is read from the HTTP context's identity, and
 * the current clinic and office come from _centerService.GetCenterId(). AddAsync and UpdateAsync
 * both normalize the user name and national code before checking them. A user name or national
 * code counts as taken only when a user that is not soft-deleted already has it.
 * GetCenterUsersAsync gathers users from four link tables: doctor, assistant and secretary
 * departments, plus employee centers.
 */
using System.Linq;
using System.Linq.Expressions;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using LicenseManager.Services.Services;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Infrastructure.Services;

public partial class UserService : IUserService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Supplies the clinic and office ids of the current request; AddAsync ties the new user's type
    /// to them and GetUserInfoAsync uses the clinic id.
    /// </summary>
    private readonly ICenterService _centerService;
    private readonly IJwtService _jwtService;

    public UserService(ApplicationDbContext context,
        IMapper mapper,
        IHttpContextAccessor httpContextAccessor,
        ISmsService smsService,
        ICenterService centerService,
        IJwtService jwtService
    )
    {
        _context = context;
        _mapper = mapper;
        _httpContextAccessor = httpContextAccessor;
        _centerService = centerService;
        _jwtService = jwtService;
    }

    /// <summary>
    /// Saves the user first and only then adds a UserType row for the current center, so the type
    /// row can take the saved user's Id. A null UserType throws only after the user row is already
    /// saved.
    /// </summary>
    public async Task<User> AddAsync(UserForCreateDto userDto)
    {
        var centerInfo = _centerService.GetCenterId();

        Ensure.ArgumentNotNull(userDto, nameof(userDto));

        if (!string.IsNullOrWhiteSpace(userDto.Picture))
            if (!userDto.Picture.IsValidBase64())
                throw new BadRequestException("تصویر ارسال شده معتبر نمی باشد");

        // Normalizing before the duplicate checks makes them compare the form that is stored, so
        // "Ali " and "ali" clash.
        userDto.UserName = userDto.UserName.TrimToLower();
        userDto.NationalCode = userDto.NationalCode.PersianToEnglish();

        // Soft-deleted users are ignored, so their user names and national codes can be reused.
        if (await _context.Users.AnyAsync(x => x.UserName == userDto.UserName && x.IsDelete == false))
            throw new BadRequestException("نام کاربری وارد شده تکراری می باشد");

        if (await _context.Users.AnyAsync(x => x.NationalCode == userDto.NationalCode && x.IsDelete == false))
            throw new BadRequestException("کد ملی وارد شده تکراری می باشد");

        #region ٍSet entity values

        var newUser = _mapper.Map<User>(userDto);
        if (!string.IsNullOrEmpty(userDto.Picture))
        {
            // The default avatar is stored as null rather than as image bytes; any other picture
            // is decoded from base64 and compressed.
            if (userDto.Picture.IsDefaultAvatar())
                newUser.Picture = null;
            else
                newUser.Picture = await ImageHelper.CompressImage(Convert.FromBase64String(userDto.Picture));
        }


        var unId = Guid.NewGuid();
        // Draws new GUIDs until none matches any user's UniqueId, soft-deleted users included.
        while (await _context.Users.AnyAsync(x => x.UniqueId == unId))
        {
            unId = Guid.NewGuid();
        }

        newUser.UniqueId = unId;

        // Only the output of CreateSha256Hash is stored, never the plain password.
        newUser.Password = userDto.Password.CreateSha256Hash();
        newUser.FingerPrintData = userDto.FingerPrintDataBytes;
        newUser.FingerPrintImage = userDto.FingerPrintImageBytes;

        #endregion

        await _context.Users.AddAsync(newUser);
        await _context.SaveChangesAsync();

        _context.UserType.Add(new UserType
        {
            UserId = newUser.Id,
            UserTypeId = userDto.UserType ?? throw new ArgumentNullException("نوع کاربر مشخص نشده است"),
            OfficeId = centerInfo.OfficeId,
            ClinicId = centerInfo.ClinicId

        });
        await _context.SaveChangesAsync();

        return newUser;
    }

    public async Task UpdateAsync(UserForEditDto userDto)
    {
        Ensure.ArgumentNotNull(userDto, nameof(userDto));

        var user = await _context.Users.FindAsync(userDto.Id);

        if (user == null)
            throw new BadRequestException("کد کاربر وار د شده صحیح نمی باشد");

        if (!string.IsNullOrWhiteSpace(userDto.Picture))
            if (!userDto.Picture.IsValidBase64())
                throw new BadRequestException("تصویر ارسال شده معتبر نمی باشد");

        // For a patient, the user name is overwritten with the national code before both are
        // normalized, so the stored user name ends up trimmed and lowercased.
        if (userDto.PatientId > 0) userDto.UserName = userDto.NationalCode;

        userDto.UserName = userDto.UserName.TrimToLower();
        userDto.NationalCode = userDto.NationalCode.PersianToEnglish();

        // The user's own row is excluded, so saving an unchanged user name or national code does
        // not clash with itself.
        if (await _context.Users.AnyAsync(x =>
                x.Id != userDto.Id && x.UserName == userDto.UserName && x.IsDelete == false))
            throw new BadRequestException("نام کاربری وارد شده تکراری می باشد");

        if (await _context.Users.AnyAsync(x =>
                x.Id != userDto.Id && x.NationalCode == userDto.NationalCode && x.IsDelete == false))
            throw new BadRequestException("کد ملی وارد شده تکراری می باشد");

        // Copies the DTO onto the tracked entity, and the picture and fingerprint steps below then
        // overwrite what the mapping set.
        _mapper.Map(userDto, user);

        if (!string.IsNullOrEmpty(userDto.Picture))
        {
            if (userDto.Picture.IsDefaultAvatar())
                user.Picture = null;
            else
                user.Picture = await ImageHelper.CompressImage(Convert.FromBase64String(userDto.Picture));
        }

        // Fingerprint data is replaced only when new data bytes arrive, and the image is taken
        // along with them, so data sent without an image clears the stored image.
        if (userDto.FingerPrintDataBytes != null)
        {
            user.FingerPrintData = userDto.FingerPrintDataBytes;
            user.FingerPrintImage = userDto.FingerPrintImageBytes;
        }

        await _context.SaveChangesAsync();
    }

    #region GetUserAction

    /// <summary>
    /// Only the user types for the given clinic and office are loaded. The user is returned even if
    /// it has none there, or if it is soft-deleted.
    /// </summary>
    public async Task<User> FindUserByNationalCodeAsync(int? clinicId, int? officeId, string nationalCode) =>
        await _context.Users
            .Include(x => x.UserTypes.Where(u => u.ClinicId == clinicId && u.OfficeId == officeId))
            .FirstOrDefaultAsync(x => x.NationalCode == nationalCode);

    /// <summary>
    /// Each link row yields one entry, so a user linked through several tables or departments is
    /// collected many times. DistinctBy on Id then keeps the first entry, in the order doctor,
    /// assistant, secretary, employee.
    /// </summary>
    public async Task<IEnumerable<CenterUsersResponse>> GetCenterUsersAsync(BaseCenterDto dto)
    {
        Ensure.ArgumentNotNull(dto, nameof(dto));

        var doctorFilter = _context.DoctorDepartments.Include(x => x.Doctor.User.UserTypes)
            .Where(x => x.Department.ClinicId == dto.ClinicId && x.Department.OfficeId == dto.OfficeId);

        var assistantFilter = _context.AssistantDepartments.Include(x => x.Assistant.UserTypes)
            .Where(x => x.Department.ClinicId == dto.ClinicId && x.Department.OfficeId == dto.OfficeId);

        var secretaryFilter = _context.SecretaryDepartments.Include(x => x.Secretary.UserTypes)
            .Where(x => x.Department.ClinicId == dto.ClinicId && x.Department.OfficeId == dto.OfficeId);

        var employeeFilter = _context.EmployeeCenters.Include(x => x.Employee.UserTypes).FilterCenter(dto);

        // With IsDelete null, both active and soft-deleted links are returned; otherwise only
        // links in the requested state are kept.
        if (dto.IsDelete is not null)
        {
            doctorFilter = doctorFilter.Where(x => x.IsDelete == dto.IsDelete.Value);
            assistantFilter = assistantFilter.Where(x => x.IsDelete == dto.IsDelete.Value);
            secretaryFilter = secretaryFilter.Where(x => x.IsDelete == dto.IsDelete.Value);
            employeeFilter = employeeFilter.Where(x => x.IsDelete == dto.IsDelete.Value);
        }


        var users = new List<CenterUsersResponse>();

        users.AddRange(await doctorFilter.Select(x => MapToCenterUser(x.Doctor.User)).ToListAsync());
        users.AddRange(await assistantFilter.Select(x => MapToCenterUser(x.Assistant)).ToListAsync());
        users.AddRange(await secretaryFilter.Select(x => MapToCenterUser(x.Secretary)).ToListAsync());
        users.AddRange(await employeeFilter.Select(x => MapToCenterUser(x.Employee)).ToListAsync());

        return users.DistinctBy(x => x.Id);
    }

    /// <summary>
    /// Providers is filled only when a clinic is selected. When only an office is selected,
    /// Providers is left unset.
    /// </summary>
    public async Task<UserInfoResponse> GetUserInfoAsync()
    {
        var userId = _httpContextAccessor.HttpContext!.User.Identity.GetUserId();
        var user = await _context.Users.Include(x => x
                .UserTypes)
            .FirstOrDefaultAsync(x => x.Id == userId);

        if (user == null)
            throw new BadRequestException("کاربر جاری یافت نشد");

        var userInfo = new UserInfoResponse
        {
            UserId = user.Id,
            FirstName = user.FirstName,
            LastName = user.LastName,
            ShowName = user.GetShowName(),
            FullName = $"{user.FirstName} {user.LastName}",
            IsSuperAdmin = user.UserTypes.Any(x => x.UserTypeId == AppUserType.SuperAdmin),
            Gender = user.Gender,
            Picture = user.Picture.RenderAvatar(user.Gender),
            UserTypes = user.UserTypes.Select(x => x.UserTypeId).ToList()
        };

        var centerInfo = _centerService.GetCenterId();

        if (centerInfo.ClinicId.HasValue)
        {
            // For each of the user's types in the clinic, Doctor maps to the user's Doctor row id,
            // Secretary and Assistant map to the user's own id, and every other type gets a null
            // ProviderId.
            var provider = _context.UserType.AsNoTracking()
                .Where(x => x.UserId == user.Id && x.ClinicId == centerInfo.ClinicId)
                .Select(x => new ProviderForUser
                {
                    UserTypeId = x.UserTypeId,
                    ProviderId = x.UserTypeId == AppUserType.Doctor
                        ? _context.Doctors.Where(x => x.UserId == user.Id).Select(x => x.Id).FirstOrDefault()
                        : x.UserTypeId == AppUserType.Secretary
                            ? user.Id
                            : x.UserTypeId == AppUserType.Assistant
                                ? user.Id
                                : null
                }).ToList();

            userInfo.Providers = provider;
        }

        return userInfo;
    }

    /// <summary>
    /// Only the id field that matches userType is set and the rest stay null. The doctor, assistant
    /// and secretary ids come from the first entry of the user's collections, and are null when a
    /// collection is null or empty.
    /// </summary>
    private static GetCenterUserDetailsResponse MapToCenterUserDetails(User user, AppUserType userType,
        bool isDeleted, bool withoutLogin)
    {
        return new GetCenterUserDetailsResponse
        {
            UserId = user.Id,
            FullName = user.FirstName + " " + user.LastName,
            UserTypeId = (int)userType,
            UserType = userType.GetDisplayName(),
            BirthDate = user.BirthDate,
            Comment = user.Comment,
            Email = user.Email,
            FatherName = user.FatherName,
            Gender = user.Gender.GetDisplayName(),
            Mobile = user.Mobile,
            NationalCode = user.NationalCode,
            Picture = user.Picture.RenderAvatar(user.Gender, userType),
            UserName = user.UserName,
            WebSite = user.WebSite,
            PhoneNumber = user.PhoneNumber,
            IsDeleted = isDeleted,
            WithoutLogin = withoutLogin,
            AdminId = userType == AppUserType.Admin ? user.Id : null,
            DoctorId = userType == AppUserType.Doctor ? user.Doctors?.FirstOrDefault()?.Id : null,
            AssistantId = userType == AppUserType.Assistant ? user.AssistantDepartments?.FirstOrDefault()?.AssistantId : null,
            SecretaryId = userType == AppUserType.Secretary ? user.SecretaryDepartments?.FirstOrDefault()?.SecretaryId : null
        };
    }

    /// <summary>
    /// UserTypes must already be loaded on the user; it holds every type the user has, in every
    /// center.
    /// </summary>
    private static CenterUsersResponse MapToCenterUser(User user)
    {
        return new CenterUsersResponse
        {
            Id = user.Id,
            FullName = user.FirstName + " " + user.LastName,
            UserTypes = user.UserTypes.Select(x => (int)x.UserTypeId).ToList()
        };
    }

    #endregion

    /// <summary>
    /// Joins two six-digit random numbers into a twelve-digit code, for example 123456 and 654321
    /// give "123456654321". Since Next excludes its upper bound, each half runs from 100000 to
    /// 999998.
    /// </summary>
    public async ValueTask<string> GenerateUniqueRandomNationalCode()
    {
        Random random = new Random();
        string uniqueRandomNationalCode;

        do
        {
            string randomSequence1 = random.Next(100000, 999999).ToString();
            string randomSequence2 = random.Next(100000, 999999).ToString();

            uniqueRandomNationalCode = $"{randomSequence1}{randomSequence2}";

            // Checks all users, soft-deleted ones included, and loops until the code is unused.
            bool isAlreadyExists = await _context.Users.AnyAsync(x => x.NationalCode == uniqueRandomNationalCode);

            if (!isAlreadyExists)
                break;
        } while (true);

        return uniqueRandomNationalCode;
    }

    public async Task<SecretaryListResponse> GetUserByNationalCodeAsync(string nationalCode)
    {
        // Matches the first user with this national code, whether or not it is soft-deleted.
        var user = await _context.Users.FirstOrDefaultAsync(x => x.NationalCode == nationalCode);
        if (user == null)
            throw new BadRequestException("اطلاعات کاربر یافت نشد");

        return _mapper.Map<SecretaryListResponse>(user);
    }

    public Task RemoveAdminAsync(RemoveAdminDto removeAdminDto)
    {
        // Every call throws, so no admin is removed through this method.
        throw new BadRequestException("این سرویس از دسترس خارج شده است");
    }

    public async Task ValidateUserIsSuperAdmin(string msg = null)
    {
        var userId = _httpContextAccessor.HttpContext!.User.Identity.GetUserId();

        // Any SuperAdmin type row counts, whatever its clinic or office. When msg is null, a
        // default message is used instead.
        var isSuperAdmin = await _context.UserType.AnyAsync(x => x.UserId == userId && x.UserTypeId == AppUserType.SuperAdmin);
        if (!isSuperAdmin)
            throw new BadRequestException(msg ?? "دسترسی به این بخش برای شما مقدور نمی باشد");
    }
}
