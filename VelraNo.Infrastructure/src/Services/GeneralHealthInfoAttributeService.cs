/*
 * Edits and reads the attribute settings of general health info groups for the current center.
 * UpdateAsync walks a request tree through UpdateRecursively. For each group, that method adds new
 * attributes, overwrites matched ones and soft- or hard-deletes the rest, then recurses into child
 * requests, all on one context that is saved once at the end. GetAsync returns root groups with
 * their direct children, GetByGroupIdAsync projects one group's attributes, and GetAttributeTypes
 * lists the type enum.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoSetting;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.GeneralHealthInfoSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class GeneralHealthInfoAttributeService : IGeneralHealthInfoAttributeService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;

    public GeneralHealthInfoAttributeService(
        ApplicationDbContext context,
        ICenterService centerService,
        IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    public async Task UpdateAsync(UpdateGeneralHealthInfoAttributeDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        await UpdateRecursively(request, centerInfo);

        // The only save point for the whole tree, so if any level throws, no level's changes are
        // written.
        await _context.SaveChangesAsync();
    }
    private async Task UpdateRecursively(UpdateGeneralHealthInfoAttributeDto request,BaseCenterDto centerInfo)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // اگر یکی از گزینه های جدید دارای رکورد بود، کد تمامی گزینه ها مجدد به ترتیب در نظر گرفته می شود
        if (request.Properties.SelectMany(x => x.Options)?.Any() == true)
        {
            // Numbering runs across all properties of this request level and restarts for each
            // child: properties with 2 and 3 options get option Ids 1, 2 and 3, 4, 5.
            var i = 1;
            foreach (var item in request.Properties.SelectMany(x => x.Options))
            {
                item.Id = i;
                i++;
            }
        }

        // اطلاعات گروه بررسی می شود
        if (await _context.GeneralHealthInfoGroups.FilterCenter(centerInfo).AllAsync(x => x.Id != request.GroupId))
        {
            // AllAsync is also true when the center has no groups, so any group id not found for
            // this center fails here.
            throw new BadRequestException($"اطلاعات گروه با کد {request.GroupId} یافت نشد");
        }

        // اطلاعات ویژگی ها طبق گروه دریافت می شود
        var requestResponse = await _context.GeneralHealthInfoAttributes.FilterCenter(centerInfo).Include(x => x.GeneralHealthInformation).Where(x => x.GroupId == request.GroupId).ToListAsync();

        // حال آیدی هایی که مورد که میخواهند ویرایش شوند دریافت می شود
        var requestIdsForEdit = request.Properties.Where(x => x.Id.HasValue).Select(x => x.Id).ToList();

        // Every id sent for editing must belong to an attribute just loaded for this group; an id
        // from another group or center rejects the whole request.
        if (requestIdsForEdit.Any())
        {
            // در صورت غیر صحیح بودن آیدی های ارسال شده
            if (!requestIdsForEdit.All(id => requestResponse.Any(r => r.Id == id)))
            {
                throw new BadRequestException("کد تنظیمات ارسال شده صحیح نمی باشد");
            }
        }

        var newEntity = request.Properties.Where(x => x.Id is null).Select(x => new GeneralHealthInfoAttribute
        {
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId,
            AttributeType = x.AttributeType,
            Order = x.Order,
            Name = x.Name,
            GroupId = request.GroupId,
            Options = x.Options,
            Width = x.Width,
            IsRequired = x.IsRequired,
            MaxLength = x.MaxLength,
            IsRTL = x.IsRTL,
            DecimalScale = x.DecimalScale,
            IntegerScale = x.IntegerScale,
            DuplicateValueNotAllowed = x.DuplicateValueNotAllowed
        }).ToList();

        // These are added before the loop below, which walks only the loaded rows, so new entities
        // are never matched or removed there.
        _context.GeneralHealthInfoAttributes.AddRange(newEntity);

        foreach (var item in requestResponse)
        {
            var updateItem = request.Properties.FirstOrDefault(x => x.Id == item.Id);

            if (updateItem is not null)
            {
                item.Name = updateItem.Name;
                item.AttributeType = updateItem.AttributeType;
                item.Order = updateItem.Order;
                item.GroupId = request.GroupId;
                item.Options = updateItem.Options;
                item.Width = updateItem.Width;
                item.IsRequired = updateItem.IsRequired;
                item.MaxLength = updateItem.MaxLength;
                item.IsRTL = updateItem.IsRTL;
                item.DecimalScale = updateItem.DecimalScale;
                item.IntegerScale = updateItem.IntegerScale;
                item.DuplicateValueNotAllowed = updateItem.DuplicateValueNotAllowed;
                // A matched attribute that had been flagged as deleted becomes active again.
                item.IsDelete = false;
                continue;
            }


            // عدم حذف تنظیماتی که قبلا استفاده شده است
            if (item.GeneralHealthInformation.Any())
            {
                // Attributes that already have health information records are only flagged; the
                // GeneralHealthInformation include above supplies this check without another
                // query.
                item.IsDelete = true;
                continue;
            }

            _context.GeneralHealthInfoAttributes.Remove(item);
        }

        // Children run one after another, as a DbContext allows no concurrent operations; each
        // repeats the group check and option renumbering for its own GroupId.
        foreach (var item in request.Child)
        {
            await UpdateRecursively(item, centerInfo);
        }
    }


    public async Task<IEnumerable<GeneralHealthInfoSettingResponseDto?>> GetAsync(int? groupId = null)
    {
        var centerInfo = _centerService.GetCenterId();
        
        // Selects root groups with direct children ordered by Id and attributes ordered by Order;
        // deeper descendants are not loaded, and AsNoTracking keeps the result read-only.
        var query = _context.GeneralHealthInfoGroups
            .FilterCenter(centerInfo)
            .Include(x => x.Children.OrderBy(o => o.Id)).ThenInclude(x => x.Attributes.OrderBy(o => o.Order))
            .Include(x => x.Attributes.OrderBy(o => o.Order))
            .Where(x => x.ParentId == null)
            .OrderBy(x => x.Id)
            .AsNoTracking();
        if (groupId.HasValue)
        {
            // This is applied after ParentId == null, so a child group's id returns an empty list.
            query = query.Where(x => x.Id == groupId);
        }

        var response = await query.ToListAsync();

        var result = _mapper.Map<IEnumerable<GeneralHealthInfoSettingResponseDto>>(response);

        return result;
    }

    public async Task<IEnumerable<GeneralHealthInfoAttributeDto>> GetByGroupIdAsync(int groupId)
    {
        var centerInfo = _centerService.GetCenterId();

        // ProjectTo builds the select from the mapping; an unknown group gives an empty list, not
        // an error.
        var response = await _context.GeneralHealthInfoAttributes
           .AsNoTracking()
           .FilterCenter(centerInfo)
           .OrderBy(x => x.Id == groupId)
           .Where(x => x.GroupId == groupId)
           .ProjectTo<GeneralHealthInfoAttributeDto>(_mapper.ConfigurationProvider)
           .ToListAsync();

        return response;
    }

    public IEnumerable<SelectListResponseDto> GetAttributeTypes()
    {
        // Each enum value becomes an item with its integer value as Id and its display name as
        // Title.
        var result = Enum.GetValues(typeof(GeneralHealthInfoAttributeType))
                         .Cast<int>()
                         .Select(p => new SelectListResponseDto
                         {
                             Id = p,
                             Title = ((GeneralHealthInfoAttributeType)p).GetDisplayName()
                         }).ToList();

        return result;
    }
}
