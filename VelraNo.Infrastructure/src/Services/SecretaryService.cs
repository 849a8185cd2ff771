/*
 * Manages secretary users for the current center, the clinic and office pair returned by
 * _centerService.GetCenterId(). Creating a secretary either gives an existing user, matched by
 * national code, a Secretary user type or creates a new user through IUserService; both paths then
 * add a custom secretary id and a wallet, optionally inside a database transaction. Listing, the
 * select list and state toggling work on SecretaryDepartments rows whose department belongs to the
 * current center, and their IsDelete flag serves as the active or inactive state. Lookups by id or
 * national code are not limited to the center.
 */
using System.Linq.Expressions;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Secretary;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using Ensure = VelraNo.Application.Helpers.Ensure;

namespace VelraNo.Infrastructure.Services;

public class SecretaryService : ISecretaryService, IScopedDependency
{
    private readonly ApplicationDbContext _context;

    private readonly ILicenseService _licenseService;

    private readonly IUserService _userService;

    private readonly IMapper _mapper;

    private readonly IUnitOfWork _unitOfWork;

    private readonly IWalletService _walletService;

    private readonly ICustomIdService _customIdService;
    private readonly ICenterService _centerService;

    public SecretaryService(
        ApplicationDbContext context,
        ILicenseService licenseService,
        IUserService userService,
        IMapper mapper,
        IUnitOfWork unitOfWork,
        IUserRoleService userRoleService,
        IWalletService walletService,
        ICustomIdService customIdService,
        ICenterService centerService)
    {
        _context = context;
        _licenseService = licenseService;
        _userService = userService;
        _mapper = mapper;
        _unitOfWork = unitOfWork;
        _walletService = walletService;
        _customIdService = customIdService;
        _centerService = centerService;
    }

    /// <summary>
    /// When useTransaction is false, no transaction is opened or committed here, so the caller's
    /// transaction, if any, covers the work.
    /// </summary>
    public async Task<Domain.Entities.User> AddAsync(Application.DTOs.Requests.User.UserForCreateDto userForCreate, bool useTransaction = true)
    {


        Ensure.ArgumentNotNull(userForCreate, nameof(userForCreate));
        var centerInfo = _centerService.GetCenterId();

        // The filtered Include loads only this center's UserTypes, so the check below sees a
        // Secretary role in this center only. A user who is a secretary elsewhere gets a new row
        // for this center.
        var existingUser = await _context
            .Users.Include(x => x.UserTypes.Where(u => u.ClinicId == centerInfo.ClinicId && u.OfficeId == centerInfo.OfficeId))
            .FirstOrDefaultAsync(x => x.NationalCode == userForCreate.NationalCode);

        if (existingUser != null)
        {
            if (existingUser.UserTypes.Any(x => x.UserTypeId == AppUserType.Secretary))
            {
                throw new BadRequestException("این کاربر قبلا به عنوان منشی ثبت شده است");
            }

            Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction? firstTransaction = null;
            if (useTransaction)
            {
                firstTransaction = await _context.Database.BeginTransactionAsync();
            }

            var userType = new Domain.Entities.RecentlyAdded.UserType
            {
                UserId = existingUser.Id, UserTypeId = AppUserType.Secretary
            };
            // Stamps the new row with the current clinic and office, so the filtered lookups in
            // this class find it.
            userType.SetCenter(centerInfo);
            _context.UserType.Add(userType);

            await _customIdService.AddNewSecretaryCustomIdAsync(new GetCustomIdObj(existingUser.Id));
            // Saves the pending UserType, and anything the custom id call left tracked, before the
            // wallet is created.
            await _context.SaveChangesAsync();

            await _walletService.CreateAsync(existingUser.Id, 0, null);

            // Commits only a transaction this method opened. A caller-owned transaction is left
            // for the caller to commit.
            if (firstTransaction != null)
            {
                await firstTransaction.CommitAsync();
                await firstTransaction.DisposeAsync();
            }

            return existingUser;
        }

        Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction? transaction = null;
        if (useTransaction)
        {
            transaction = await _context.Database.BeginTransactionAsync();
        }

        // Forces the Secretary type so the user service creates the account as a secretary,
        // whatever the caller sent.
        userForCreate.UserType = AppUserType.Secretary;
        var user = await _userService.AddAsync(userForCreate);
        await _customIdService.AddNewSecretaryCustomIdAsync(new GetCustomIdObj(user.Id));

        await _walletService.CreateAsync(user.Id, 0, null);

        if (transaction != null)
        {
            // Runs only when this method opened the transaction, and it runs before the commit. If
            // the check throws, the commit is never reached.
            await _licenseService.CenterCanAddUserAsync(centerInfo, false);
            await transaction.CommitAsync();
            await transaction.DisposeAsync();
        }

        return user;
    }

    public async Task UpdateAsync(Application.DTOs.Requests.User.UserForEditDto userForEditDto)
    {
        var centerInfo = _centerService.GetCenterId();

        Ensure.ArgumentNotNull(userForEditDto, nameof(userForEditDto));
        await _userService.UpdateAsync(userForEditDto);
    }

    public async Task<IEnumerable<SecretaryListResponse>> GetAsync(GetSecretaryDto request)
    {
        var centerInfo = _centerService.GetCenterId();

        // Each secretary can have one SecretaryDepartments row per department, so Distinct over
        // the user and custom id pair collapses them to one entry. Results are ordered by
        // CustomId, highest first. When IsDelete is given, only rows with that flag count toward
        // the match.
        var list = await _context.SecretaryDepartments.Where(x => x.Secretary.UserTypes.Any(c => c.UserTypeId == AppUserType.Secretary) && x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
            .WhereIf(request.IsDelete != null, x => x.IsDelete == request.IsDelete)
            .Select(s => new SecretaryDbSelect
            {
                User = s.Secretary,
                CustomId = s.Secretary.CustomSecretaryIds.FirstOrDefault(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId && c.SecretaryId == s.SecretaryId).CustomId

            })
            .Distinct()
            .OrderByDescending(x => x.CustomId)
            .ToListAsync();
        // Recomputes the flag per secretary, making one query each. It is true only if every one
        // of their department rows in this center is deleted. For example, one deleted row and one
        // active row give false.
        foreach (var item in list)
        {
            item.IsDelete = await _context.SecretaryDepartments
                  .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId && x.SecretaryId == item.User.Id)
                  .AllAsync(x => x.IsDelete);

        }
        return _mapper.Map<IEnumerable<SecretaryListResponse>>(list);
    }

    public async Task<SecretaryListResponse> GetAsync(int id)
    {
        // Matches a user holding the Secretary type in any center, not just the current one.
        var user = await _context.Users.FirstOrDefaultAsync(x => x.Id == id && x.UserTypes.Any(x => (int)x.UserTypeId == (int)AppUserType.Secretary));
        if (user == null)
        {
            throw new BadRequestException("اطلاعات منشی یافت نشد");
        }

        return _mapper.Map<SecretaryListResponse>(user);
    }

    public async Task<SecretaryListResponse> GetByNationalCodeAsync(string nationalCode)
    {
        var user = await _context.Users.FirstOrDefaultAsync(x => x.NationalCode == nationalCode && x.UserTypes.Any(x => (int)x.UserTypeId == (int)AppUserType.Secretary));
        if (user == null)
        {
            throw new BadRequestException("اطلاعات منشی یافت نشد");
        }

        return _mapper.Map<SecretaryListResponse>(user);
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        // UserTypes are filtered to this center, but SecretaryDoctors is loaded unfiltered. The
        // removals below therefore drop only this center's Secretary types, yet every doctor link
        // the user has.
        var secretary = await _context.Users.Include(x => x.UserTypes.Where(u => u.ClinicId == centerInfo.ClinicId && u.OfficeId == centerInfo.OfficeId)).Include(x => x.SecretaryDoctors)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (secretary == null)
        {
            throw new BadRequestException("اطلاعات منشی یافت نشد");
        }


        _context.UserType.RemoveRange(secretary.UserTypes.Where(u => u.UserTypeId == AppUserType.Secretary));
        _context.DoctorsSecretaries.RemoveRange(secretary.SecretaryDoctors);

        // No transaction is opened here. Both removals go out in this single SaveChanges call.
        await _context.SaveChangesAsync();
    }

    public async Task ToggleSecretaryStateAsync(Application.DTOs.Requests.Center.DeleteCenterObject deleteDto)
    {
        Ensure.ArgumentNotNull(deleteDto, nameof(deleteDto));

        // The flag changes and the license check below run inside one unit-of-work transaction, so
        // a failing check prevents the commit.
        await _unitOfWork.BeginTransactionAsync();

        var centerInfo = _centerService.GetCenterId();

        var secretaryDepartments = await _context.SecretaryDepartments.Where(x => x.SecretaryId == deleteDto.Id && x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId).ToListAsync();


        foreach (var departments in secretaryDepartments)
        {

            // Each row is flipped on its own rather than set to a common value. Rows (deleted,
            // active) become (active, deleted), so mixed states stay mixed.
            departments.IsDelete = !departments.IsDelete;

        }
        await _context.SaveChangesAsync();

        // Runs after the flags are saved but before the commit, so the check sees the new state
        // within the transaction.
        await _licenseService.CenterCanAddUserAsync(centerInfo, false);


        await _unitOfWork.CommitTransactionAsync();

    }

    public async Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name, int? departmentId = null)
    {
        var centerInfo = _centerService.GetCenterId();

        // Keeps users with at least one non-deleted department row in this center.
        var query = _context.Users.Where(x => x.SecretaryDepartments.Any(d => d.Department.ClinicId == centerInfo.ClinicId && d.Department.OfficeId == centerInfo.OfficeId && !d.IsDelete));

        if (!string.IsNullOrWhiteSpace(name))
        {
            // Name matching uses Contains on either the first or the last name, so a fragment
            // matching either one is enough.
            query = query.Where(x => x.FirstName.Contains(name) || x.LastName.Contains(name));
        }

        if (departmentId.HasValue)
        {
            // Repeats the center and IsDelete conditions inside the same Any. This makes a single
            // row satisfy all of them, rather than the department matching one row and the active
            // state another.
            query = query.Where(x => x.SecretaryDepartments.Any(d => d.DepartmentId == departmentId && d.Department.ClinicId == centerInfo.ClinicId && d.Department.OfficeId == centerInfo.OfficeId && !d.IsDelete));
        }

        // Title is the first and last name joined by a single space.
        return await query.Select(x => new SelectListItemDto
        {
            Id = x.Id,
            Title = x.FirstName + " " + x.LastName
        }).ToListAsync();
    }
}
