/*
 * Manages assistant users for the current center, meaning the clinic and office pair returned by
 * the center service. It registers assistants, updates their per-center settings, lists and looks
 * them up, removes the assistant role, toggles their department links, and builds shared-folder
 * and select lists. Center-scoped queries filter on that ClinicId and OfficeId. Both create and
 * update go through the private UpdateAssistantDetailAsync, which keeps one AssistantDetail row
 * per assistant and center and saves at once. License checks run at several points where users are
 * added, reactivated or updated.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class AssistantService : IAssistantService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IUserService _userService;
    private readonly IMapper _mapper;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ICenterService _centerService;
    private readonly IWalletService _walletService;
    private readonly ILicenseService _licenseService;
    private readonly ICustomIdService _customIdService;

    public AssistantService(
        ApplicationDbContext context,
        IUserService userService,
        IMapper mapper,
        IUnitOfWork unitOfWork,
        ICenterService centerService,
        IWalletService walletService, 
        ILicenseService licenseService, 
        ICustomIdService customIdService)
    {
        _context = context;
        _userService = userService;
        _mapper = mapper;
        _unitOfWork = unitOfWork;
        _centerService = centerService;
        _walletService = walletService;
        _licenseService = licenseService;
        _customIdService = customIdService;
    }

    /// <summary>
    /// Takes one of two paths. If a user with the same national code exists, the assistant role is
    /// added for this center; otherwise a new user is created through the user service. When
    /// useTransaction is false, no transaction is begun or committed here, so any transaction
    /// belongs to the caller.
    /// </summary>
    public async Task<User> AddAsync(CreateAssistantDto request, bool useTransaction = true)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Check if user is already a assistant
        var centerInfo = _centerService.GetCenterId();

        // The filtered Include loads only this center's user types. A user who is an assistant
        // only in another center therefore passes the check below and gets a new role row here.
        var existingUser = await _context.Users
            .Include(x => x.UserTypes.Where(u =>
                u.ClinicId == centerInfo.ClinicId && u.OfficeId == centerInfo.OfficeId))
            .FirstOrDefaultAsync(x => x.NationalCode == request.NationalCode);

        if (existingUser != null)
        {
            if (existingUser.UserTypes.Any(x => x.UserTypeId == AppUserType.Assistant))
            {
                throw new BadRequestException("این کاربر قبلا به عنوان دستیار ثبت شده است");
            }
            
            
            IDbContextTransaction? firstTransaction = null;

            if (useTransaction)
            {
                firstTransaction = await _context.Database.BeginTransactionAsync();
            }
            
            //add user type 
            var userType = new UserType
            {
                UserId = existingUser.Id,
                UserTypeId = AppUserType.Assistant,
            };
            userType.SetCenter(centerInfo);
            _context.UserType.Add(userType);
            
            
            // The custom id and the wallet, opened with a balance of 0, are requested before
            // SaveChanges, which then persists the user type added above.
            await _customIdService.AddNewAssistantCustomIdAsync(new GetCustomIdObj(existingUser.Id));

            await _walletService.CreateAsync(existingUser.Id, 0);
            
            await _context.SaveChangesAsync();

            // UpdateAssistantDetailAsync saves by itself, so an existing user's detail row for
            // this center is created or overwritten with the request's duration and login flag.
            await UpdateAssistantDetailAsync(new AssistantDetail
            {
                AssistantId = existingUser.Id,
                ServiceDeliveryDurationInMinutes = request.ServiceDeliveryDurationInMinutes,
                WithoutLogin = request.WithoutLogin
            });
            
            if (firstTransaction != null)
            {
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

        // The request is tagged as an assistant before the user service creates the user from it.
        request.UserType = AppUserType.Assistant;
        var user = await _userService.AddAsync(request);
        await _walletService.CreateAsync(user.Id, 0);

        await _customIdService.AddNewAssistantCustomIdAsync(new GetCustomIdObj(user.Id));

        await UpdateAssistantDetailAsync(new AssistantDetail
        {
            AssistantId = user.Id,
            ServiceDeliveryDurationInMinutes = request.ServiceDeliveryDurationInMinutes,
            WithoutLogin = request.WithoutLogin
        });

        if (transaction != null)
        {
            // This check runs only when this method owns the transaction, after every insert and
            // before commit. If it throws, the commit below is never reached.
            await _licenseService.CenterCanAddUserAsync(centerInfo, false);

            await transaction.CommitAsync();
            await transaction.DisposeAsync();
        }

        return user;
    }

    /// <summary>
    /// Skips the license check when the request marks the assistant as WithoutLogin. It then
    /// updates the user and upserts the center detail row in that order.
    /// </summary>
    public async Task UpdateAsync(UpdateAssistantDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        
        // Check license limits
        if (!request.WithoutLogin)
        {
            await _licenseService.CenterCanAddUserAsync(centerInfo, false);
        }
        
        await _userService.UpdateAsync(request);

        await UpdateAssistantDetailAsync(new AssistantDetail
        {
            AssistantId = request.Id,
            ServiceDeliveryDurationInMinutes = request.ServiceDeliveryDurationInMinutes,
            WithoutLogin = request.WithoutLogin
        });
    }

    /// <summary>
    /// Builds one row per assistant-department link in the current center, optionally filtered by
    /// IsDelete. WithoutLogin falls back to true and the duration to 0 when the assistant has no
    /// detail row for this center. The duration is projected as a nullable int so the fallback
    /// applies.
    /// </summary>
    public async Task<IEnumerable<SecretaryListResponse>> GetAsync(GetAssistantDto reqquest)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = _context.AssistantDepartments
            .Where(x =>
                x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId &&
                x.Assistant.UserTypes.Any(c => c.UserTypeId == AppUserType.Assistant))
            .WhereIf(reqquest.IsDelete.HasValue, x => x.IsDelete == reqquest.IsDelete.Value)
            .Select(x => new AssistantDbSelect
            {
                User = x.Assistant,
                DefaultRoomId = x.DefaultRoomId,
                WithoutLogin = x.Assistant.AssistantDetails.Any(d =>
                    (d.ClinicId == centerInfo.ClinicId && d.OfficeId == centerInfo.OfficeId))
                    ? x.Assistant.AssistantDetails.First(d =>
                        d.ClinicId == centerInfo.ClinicId && d.OfficeId == centerInfo.OfficeId).WithoutLogin
                    : true,
                CustomId = x.Assistant.CustomAssistantIds
                    .FirstOrDefault(cc => cc.ClinicId == centerInfo.ClinicId && cc.OfficeId == centerInfo.OfficeId &&
                                          cc.AssistantId == x.AssistantId)!.CustomId,
                ServiceDeliveryDurationInMinutes =
                    x.Assistant.AssistantDetails.Where(x => x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId).Select(x => (int?)x.ServiceDeliveryDurationInMinutes)
                        .FirstOrDefault() ?? 0,
                      
            })
            .Distinct().OrderByDescending(x => x.CustomId);

        // IsDelete is recomputed after loading, with one query per row. It is true only when every
        // department link of that assistant in this center is deleted. For example, two links with
        // one deleted give false.
        var result = await query.ToListAsync();

        foreach (var item in result)
        {
            item.IsDelete = await _context.AssistantDepartments
                .Where(x => x.Department.ClinicId == centerInfo.ClinicId &&
                            x.Department.OfficeId == centerInfo.OfficeId &&
                            x.AssistantId == item.User.Id)
                .AllAsync(x => x.IsDelete);
        }

        // An assistant in several departments yields several rows that differ in DefaultRoomId.
        // DistinctBy keeps the first row per user, which preserves the descending CustomId order.
        return _mapper.Map<List<SecretaryListResponse>>(result.DistinctBy(x => x.User.Id).ToList());
    }


    /// <summary>
    /// Only the detail rows of this center are loaded. The role check is not center-scoped, so an
    /// assistant role in any center matches. Throws BadRequestException when no user is found.
    /// </summary>
    public async Task<SecretaryListResponse> GetAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var result = await _context.Users
                         .Include(x =>
                             x.AssistantDetails.Where(d => d.OfficeId == centerInfo.OfficeId && d.ClinicId == centerInfo.ClinicId))
                         .FirstOrDefaultAsync(x => x.Id == id && x.UserTypes.Any(t => (t.UserTypeId == AppUserType.Assistant)))
                     ?? throw new BadRequestException("اطلاعات دستیار یافت نشد");

        return _mapper.Map<SecretaryListResponse>(result);
    }


    /// <summary>
    /// Applies no center filter. Any user with an assistant role in any center and this national
    /// code is returned.
    /// </summary>
    public async Task<SecretaryListResponse> GetByNationalCodeAsync(string nationalCode)
    {
        var result = await _context.Users
                         .FirstOrDefaultAsync(x => x.NationalCode == nationalCode &&
                                                   x.UserTypes.Any(t => t.UserTypeId == AppUserType.Assistant))
                     ?? throw new BadRequestException("اطلاعات دستیار یافت نشد");

        return _mapper.Map<SecretaryListResponse>(result);
    }

    /// <summary>
    /// Removes only this center's assistant user-type rows, and the user record itself stays. A
    /// user found without such a role leads to an empty removal and no error.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();


        var result =
            await _context.Users
                .Include(x => x.UserTypes.Where(u =>
                    u.ClinicId == centerInfo.ClinicId && u.OfficeId == centerInfo.OfficeId))
                .FirstOrDefaultAsync(x => x.Id == id)
            ?? throw new BadRequestException("اطلاعات دستیار یافت نشد");
        
        _context.UserType.RemoveRange(result.UserTypes.Where(x => x.UserTypeId == AppUserType.Assistant));
        await _context.SaveChangesAsync();
        
    }
    
    /// <summary>
    /// Flips IsDelete on every department link the assistant has in this center, between the unit
    /// of work's begin and commit.
    /// </summary>
    public async Task ToggleAssistantStateAsync(DeleteCenterObject deleteDto)
    {
        Ensure.ArgumentNotNull(deleteDto, nameof(deleteDto));
        await _unitOfWork.BeginTransactionAsync();
        var centerInfo = _centerService.GetCenterId();

        var results = await _context.AssistantDepartments
            .Where(x => x.AssistantId == deleteDto.Id && x.Department.ClinicId == centerInfo.ClinicId &&
                        x.Department.OfficeId == centerInfo.OfficeId).ToListAsync();

        foreach (var result in results)
        {
            // A deleted link is about to become active, so the license is checked before each
            // reactivation.
            if (result.IsDelete)
            {
                await _licenseService.CenterCanAddUserAsync(centerInfo, false);
            }

            result.IsDelete = !result.IsDelete;
        }

        await _context.SaveChangesAsync();

        // Checked again after saving, so the new state is validated before commit. It still runs
        // when the assistant has no links and nothing changed.
        await _licenseService.CenterCanAddUserAsync(centerInfo, false);
        await _unitOfWork.CommitTransactionAsync();
    }

    /// <summary>
    /// Returns the shared folders of the current center in which the signed-in user is listed as an
    /// assistant, projected by AutoMapper.
    /// </summary>
    public async Task<IEnumerable<GetAssistantSharedFolderResponse>> GetSharedFolders()
    {
        var currentUserId = _userService.CurrentUserId();

        return await _context.SharedFolders.AsTracking()
            .Include(x => x.Users)
            .Where(x => x.Users.Any(a => a.AssistantId == currentUserId))
            .FilterCenter(_centerService.GetCenterId())
            .ProjectTo<GetAssistantSharedFolderResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    /// <summary>
    /// Upserts the detail row keyed by assistant and current center. Only
    /// ServiceDeliveryDurationInMinutes and WithoutLogin are copied from the argument, and both
    /// branches save immediately.
    /// </summary>
    private async Task UpdateAssistantDetailAsync(AssistantDetail detail)
    {
        var centerInfo = _centerService.GetCenterId();

        var assistantDetail = await _context.AssistantDetails
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.AssistantId == detail.AssistantId);

        if (assistantDetail == null)
        {
            assistantDetail = new AssistantDetail
            {
                AssistantId = detail.AssistantId,
                ServiceDeliveryDurationInMinutes = detail.ServiceDeliveryDurationInMinutes,
                WithoutLogin = detail.WithoutLogin
            };
            assistantDetail.SetCenter(centerInfo);
            
            _context.AssistantDetails.Add(assistantDetail);
            await _context.SaveChangesAsync();
            return;
        }

        assistantDetail.ServiceDeliveryDurationInMinutes = detail.ServiceDeliveryDurationInMinutes;
        assistantDetail.WithoutLogin = detail.WithoutLogin;
        await _context.SaveChangesAsync();
    }
    
    /// <summary>
    /// Lists users with at least one non-deleted department link in this center. A non-blank name
    /// matches as a substring of the first or last name, and departmentId narrows the list to live
    /// links in that department. The Title joins the names, for example "Sara Amini".
    /// </summary>
    public async Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name, int? departmentId = null)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = _context.Users.Where(x => x.AssistantDepartments.Any(d =>
            d.Department.ClinicId == centerInfo.ClinicId && d.Department.OfficeId == centerInfo.OfficeId &&
            d.IsDelete == false));

        if (!string.IsNullOrWhiteSpace(name))
        {
            query = query.Where(x => x.FirstName.Contains(name) || x.LastName.Contains(name));
        }

        if (departmentId != null)
        {
            query = query.Where(x => x.AssistantDepartments.Any(d => d.DepartmentId == departmentId && d
                                                                      .Department.ClinicId == centerInfo.ClinicId &&
                                                                  d.Department.OfficeId == centerInfo.OfficeId &&
                                                                  d.IsDelete == false));
        }


        return await query
            .Select(x => new SelectListItemDto
            {
                Id = x.Id,
                Title = $"{x.FirstName} {x.LastName}",
            }).ToListAsync();
    }
}
