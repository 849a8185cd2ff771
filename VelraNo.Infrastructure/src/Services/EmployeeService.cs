/*
 * Manages the staff of the current center, meaning users whose type is secretary, pre-receptionist
 * or employee. It adds, edits, lists, looks up, removes and soft-toggles them. Each public method
 * first takes the clinic and office pair from ICenterService and scopes its queries to that pair,
 * using FilterCenter on EmployeeCenters and explicit ClinicId/OfficeId checks on UserType rows. A
 * user's membership in a center is an EmployeeCenter row, and the type held there is a separate
 * UserType row stamped with the same center, so the write paths change both together. Writes share
 * the injected ApplicationDbContext, inside transactions opened either on the database directly or
 * through IUnitOfWork.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class EmployeeService : IEmployeeService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IUserService _userService;
    private readonly IMapper _mapper;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ICenterService _centerService;
    private readonly ILicenseService _licenseService;
    private readonly IUserRoleService _userRoleService;

    /// <summary>
    /// The only types this service will assign, and the filter used for listing, lookup and
    /// deletion. Types outside this array that a user holds in the same center are never removed by
    /// UpdateAsync or DeleteAsync.
    /// </summary>
    private static readonly AppUserType[] ValidUserTypes =
    {
        AppUserType.Secretary, AppUserType.PreReceptionist, AppUserType.Employee
    };

    public EmployeeService(ApplicationDbContext context, IUserService userService, IMapper mapper,
        IUnitOfWork unitOfWork, ICenterService centerService, ILicenseService licenseService, IUserRoleService userRoleService)
    {
        _context = context;
        _userService = userService;
        _mapper = mapper;
        _unitOfWork = unitOfWork;
        _centerService = centerService;
        _licenseService = licenseService;
        _userRoleService = userRoleService;
    }

    /// <summary>
    /// Reuses an existing user found by national code, or creates one through IUserService, then
    /// makes sure that user has the requested type and a membership in the current center. Pass
    /// useTransaction as false when the caller already runs its own transaction, so that none is
    /// opened or committed here.
    /// </summary>
    public async Task<User> AddAsync(UserForCreateDto request,bool useTransaction = true)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // A null UserType, or any value outside ValidUserTypes, makes All return true, so the
        // request is rejected.
        if (ValidUserTypes.All(x => x != request.UserType))
        {
            throw new BadRequestException("نوع کاربر انتخاب شده مجاز نمی باشد");
        }

        var centerInfo = _centerService.GetCenterId();
        // The search is over all users, but the filtered Include loads only this center's UserType
        // rows. The "already has this type" checks below are therefore per center.
        var existingUser = await _context.Users
            .Include(u => u.UserTypes.Where(t => t.ClinicId == centerInfo.ClinicId && t.OfficeId == centerInfo.OfficeId))
            .FirstOrDefaultAsync(x => x.NationalCode == request.NationalCode);

        if (existingUser != null)
        {
            var userExistInCenter = await _context.EmployeeCenters
                .FilterCenter(centerInfo)
                .AnyAsync(x => x.EmployeeId == existingUser.Id);

            // The request is refused only when both conditions hold. For example, a user who is
            // already a member with type Employee and now asks for Secretary passes this check,
            // and only a Secretary type row is added.
            if (userExistInCenter && existingUser.UserTypes.Any(x => x.UserTypeId == request.UserType))
            {
                throw new BadRequestException($"این کاربر قبلا به عنوان {request.UserType.GetDisplayName()} ثبت شده است");
            }
            
            
            IDbContextTransaction? firstTransaction = null;
            if (useTransaction)
            {
                firstTransaction = await _context.Database.BeginTransactionAsync();
            }
            
            // A user can hold the type here without an EmployeeCenter row. In that case no type
            // row is added, and only the membership is created further down.
            if (existingUser.UserTypes.All(x => x.UserTypeId != request.UserType))
            {
                var userType = new UserType { UserId = existingUser.Id, UserTypeId = request.UserType!.Value };
                userType.SetCenter(centerInfo);
                _context.UserType.Add(userType);
            }
            if (request.UserType == AppUserType.Secretary)
            {
                // A secretary gets the default roles for this center on both the existing-user
                // path and the new-user path.
                await _userRoleService.AssignDefaultRolesAsync(existingUser.Id, AppUserType.Secretary, centerInfo);
            }
            // The user is already a member, so the new type and roles are saved and the method
            // returns without adding a membership or consulting the license service.
            if (userExistInCenter)
            {
                await _context.SaveChangesAsync();
                if (useTransaction && firstTransaction is not null)
                {
                    await firstTransaction.CommitAsync();
                    await firstTransaction.DisposeAsync();
                }
                return existingUser;
            }

            // saveNow is false so that the membership and the type row are written by the single
            // SaveChangesAsync that follows.
            await AddToCenterEmployees(existingUser.Id,false);
            await _context.SaveChangesAsync();
            if (useTransaction && firstTransaction is not null)
            {
                // The license check runs after the save but before the commit, and only when this
                // method owns the transaction.
                await _licenseService.CenterCanAddUserAsync(centerInfo, false);
                await firstTransaction.CommitAsync();
                await firstTransaction.DisposeAsync();
            }
            return existingUser;
        }

        IDbContextTransaction? transaction = null;
        if (useTransaction)
        {
            transaction = await _context.Database.BeginTransactionAsync();
        }
        
        // A new user is created by IUserService. The membership is then saved at once, because
        // saveNow keeps its default of true.
        var user = await _userService.AddAsync(request);
        await AddToCenterEmployees(user.Id);
        if (request.UserType == AppUserType.Secretary)
        {
            await _userRoleService.AssignDefaultRolesAsync(user.Id, AppUserType.Secretary, centerInfo);
        }
        if (useTransaction && transaction is not null)
        {
            await transaction.CommitAsync();
            await transaction.DisposeAsync();
        }

        return user;
    }

    /// <summary>
    /// request.Id arrives as an EmployeeCenter id. It is resolved to the employee's user id and
    /// written back into request.Id before IUserService.UpdateAsync is called. The caller's DTO is
    /// changed by this.
    /// </summary>
    public async Task UpdateAsync(UserForEditDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        await _unitOfWork.BeginTransactionAsync();
        if (ValidUserTypes.All(x => x != request.UserType))
        {
            throw new BadRequestException("نوع کاربر انتخاب شده مجاز نمی باشد");
        }
        var centerInfo = _centerService.GetCenterId();
        await _licenseService.CenterCanAddUserAsync(centerInfo, false);
        // Casting to int? makes a missing row come back as null instead of 0, which the HasValue
        // check relies on.
        var employeeId = await _context.EmployeeCenters
            .FilterCenter(centerInfo)
            .Where(x => x.Id == request.Id)
            .Select(x => (int?)x.EmployeeId)
            .FirstOrDefaultAsync();
        if (!employeeId.HasValue)
        {
            throw new BadRequestException("اطلاعات کاربر یافت نشد");
        }

        // Removes this center's other valid types for the user, so only the requested one of the
        // three remains. For example, a user holding Secretary and Employee who is updated to
        // Employee loses the Secretary row. Types outside ValidUserTypes are left alone.
        _context.UserType.RemoveRange(await _context.UserType.Where(x =>
                x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                x.UserId == employeeId.Value && ValidUserTypes.Contains(x.UserTypeId) &&
                x.UserTypeId != request.UserType)
            .ToListAsync());
        // Adds the requested type only if it is not already present, which avoids a duplicate row.
        if (!await _context.UserType.AnyAsync(x =>
                x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                x.UserId == employeeId.Value && x.UserTypeId == request.UserType))
        {
            var newUserType = new VelraNo.Domain.Entities.RecentlyAdded.UserType
                    { UserId = employeeId.Value, UserTypeId = request.UserType!.Value };
            newUserType.SetCenter(centerInfo);
            _context.UserType.Add(newUserType);
        }
        request.Id = employeeId.Value;
        if (request.UserType == AppUserType.Secretary)
        {
            await _userRoleService.AssignDefaultRolesAsync(employeeId.Value, AppUserType.Secretary,
                centerInfo);
        }
        // IUserService applies the user field changes before the one SaveChangesAsync. The license
        // check is then repeated after the save, just before the commit.
        await _userService.UpdateAsync(request);
        await _context.SaveChangesAsync();
        await _licenseService.CenterCanAddUserAsync(centerInfo,false);
        await _unitOfWork.CommitTransactionAsync();
    }

    /// <summary>
    /// Lists the center's memberships whose employee holds at least one valid type in this center.
    /// AsSplitQuery loads the included collection in separate SQL queries, and ProjectTo maps the
    /// rows to the response inside the query.
    /// </summary>
    public async Task<IEnumerable<SecretaryListResponse>> GetAsync()
    {
        var centerInfo = _centerService.GetCenterId();

        return await _context.EmployeeCenters
            .FilterCenter(centerInfo)
            .Include(x=>x.Employee.UserTypes.Where(t=>t.ClinicId == centerInfo.ClinicId && t.OfficeId == centerInfo.OfficeId))
            .Where(x => x.Employee.UserTypes.Any(c => ValidUserTypes.Contains(c.UserTypeId) && c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .AsSplitQuery()
            .ProjectTo<SecretaryListResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    /// <summary>
    /// id is an EmployeeCenter id. The related Employee is returned only if it holds a valid type
    /// in this center; otherwise the method throws.
    /// </summary>
    public async Task<SecretaryListResponse> GetAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var user = await _context.EmployeeCenters
            .FilterCenter(centerInfo)
            .Include(x=>x.Employee.UserTypes.Where(t=>t.ClinicId == centerInfo.ClinicId && t.OfficeId == centerInfo.OfficeId))
            .Where(x => x.Id == id && x.Employee.UserTypes.Any(c => ValidUserTypes.Contains(c.UserTypeId) && c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Select(c => c.Employee)
            .FirstOrDefaultAsync();
        if (user == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        return _mapper.Map<SecretaryListResponse>(user);
    }

    /// <summary>
    /// Matches on the employee's national code within this center. If more than one membership
    /// matches, FirstOrDefaultAsync takes the first.
    /// </summary>
    public async Task<SecretaryListResponse> GetByNationalCodeAsync(string nationalCode)
    {
        var centerInfo = _centerService.GetCenterId();

        var user = await _context.EmployeeCenters
            .FilterCenter(centerInfo)
            .Include(x=>x.Employee.UserTypes.Where(t=>t.ClinicId == centerInfo.ClinicId && t.OfficeId == centerInfo.OfficeId))
            .Where(x => x.Employee.NationalCode == nationalCode && x.Employee.UserTypes.Any(c => ValidUserTypes.Contains(c.UserTypeId) && c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .Select(c => c.Employee)
            .FirstOrDefaultAsync();
        if (user == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        return _mapper.Map<SecretaryListResponse>(user);
    }

    /// <summary>
    /// A hard delete, unlike ToggleAsync. The first query resolves the EmployeeCenter id to its
    /// employee. The second loads every membership that employee has in this center, together with
    /// only the valid UserType rows for this center.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var employeeCenter = await _context.EmployeeCenters
            .FilterCenter(centerInfo)
            .Where(x => x.Id == id)
            .Select(x => new
            {
                x.EmployeeId
            }).FirstOrDefaultAsync();
        if (employeeCenter == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }
        
        var employeeCenters = await _context.EmployeeCenters
            .Include(x => x.Employee)
            .Include(x => x.Employee.UserTypes.Where(t => t.ClinicId == centerInfo.ClinicId && t.OfficeId == centerInfo.OfficeId && ValidUserTypes.Contains(t.UserTypeId)))
            .FilterCenter(centerInfo)
            .Where(x => x.EmployeeId == employeeCenter.EmployeeId && x.Employee.UserTypes.Any(c => ValidUserTypes.Contains(c.UserTypeId) && c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId))
            .ToListAsync();
        if (employeeCenters == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }
        
        // Because of the filtered Include, SelectMany gathers only this center's valid types. The
        // user's other types and the User row itself stay in place.
        _context.UserType.RemoveRange(employeeCenters.SelectMany(x => x.Employee.UserTypes));
        _context.EmployeeCenters.RemoveRange(employeeCenters);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Every enum value is listed, then narrowed to ValidUserTypes (secretary, pre-receptionist and
    /// employee).
    /// </summary>
    public IEnumerable<SelectListItemDto> GetEmployeeTypes()
    {
        // Enum.GetValues returns the values in numeric order, so the list keeps that order after
        // filtering. Cast<int> assumes AppUserType is backed by int.
        return Enum.GetValues(typeof(AppUserType)).Cast<int>().Select(p => new SelectListItemDto
        {
            Id = p,
            Title = ((AppUserType)p).GetDisplayName()
        }).Where(x => ValidUserTypes.Contains((AppUserType)x.Id)).ToList();
    }

    /// <summary>
    /// Flips the IsDelete flag on one membership, so calling this twice restores the original
    /// state. The license check runs after the save and before the commit.
    /// </summary>
    public async Task ToggleAsync(int id)
    {
        await _unitOfWork.BeginTransactionAsync();
        var centerInfo = _centerService.GetCenterId();
        var user = await _context.EmployeeCenters.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);
        if (user == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        user.IsDelete = !user.IsDelete;
        await _context.SaveChangesAsync();
        await _licenseService.CenterCanAddUserAsync(centerInfo, false);
        await _unitOfWork.CommitTransactionAsync();
    }

    /// <summary>
    /// Does nothing if the user already has a membership in this center. With saveNow false, the
    /// new row stays tracked for the caller's next SaveChangesAsync.
    /// </summary>
    private async Task AddToCenterEmployees(int userId,bool saveNow = true)
    {
        var centerInfo = _centerService.GetCenterId();
        if (await _context.EmployeeCenters.FilterCenter(centerInfo).AnyAsync(x => x.EmployeeId == userId))
        {
            return;
        }
        var employeeCenter = new EmployeeCenter { EmployeeId = userId };
        _context.EmployeeCenters.Add(employeeCenter);
        // SetCenter runs after Add but before any save, so the center values are on the entity
        // when it is inserted.
        employeeCenter.SetCenter(centerInfo);
        if (saveNow)
        {
            await _context.SaveChangesAsync();
        }
    }
}
