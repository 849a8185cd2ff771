/*
 * Lists, creates, updates and deletes service-detail records for the clinic or office that
 * ICenterService reports as current, and supplies a few lookup lists. GetQuery builds one filtered
 * query that both list methods share: the paged one orders it by creation date, the unpaged one
 * loads it in database order. Add and update first check the referenced group, label, default
 * result and kit, and check that the national code and custom id are unique within the center.
 * Only then do they write. Custom ids and names are stored in separate per-center
 * ServiceDetailCustomId rows linked by ServiceDetailId. Validation failures and refused deletes
 * are raised as BadRequestException.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Responses.ServiceDetail;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Exceptions;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;
/// <summary>
/// One ApplicationDbContext is held per instance, so entities tracked by one call stay in that
/// context for later calls on the same instance.
/// </summary>
public class ServiceDetailService : IServiceDetailService, IScopedDependency
{
    readonly ApplicationDbContext _context;
    readonly ICenterService _centerService;
    readonly IMapper _mapper;

    public ServiceDetailService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    public async Task<PagedList<ServiceDetailsListResponse>> GetServicesAsync(GetServiceDetailParams request)
    {
        var servicesQueryable = GetQuery(request);
        var result = await servicesQueryable
            .OrderByDescending(x => x.CreateDate)
            .ToPagedList<ServiceDetail, ServiceDetailsListResponse>(_mapper.ConfigurationProvider, request.PageNumber, request.PageSize);
        return result;
    }

    public async Task<List<ServiceDetailsListResponse>> GetServicesWithoutPaginationAsync(GetServiceDetailParams request)
    {
        var servicesQueryable = GetQuery(request);
        var result = await servicesQueryable.ToListAsync();
        return _mapper.Map<List<ServiceDetailsListResponse>>(result);
    }

    public async Task<ServiceDetail> AddServiceDetailAsync(AddServiceDetailDto addServiceDetailDto)
    {
        Ensure.ArgumentNotNull(addServiceDetailDto, nameof(addServiceDetailDto));
        // centerInfo holds a nullable ClinicId and OfficeId, and every center-scoping check in
        // this method compares against them.
        var centerInfo = _centerService.GetCenterId();
        // The group lookup is not filtered by center, so any existing group id is accepted.
        if (!await _context.ServiceDetailGroups.AnyAsync(x => x.Id == addServiceDetailDto.GroupId))
        {
            throw new BadRequestException("کد نوع خدمت صحیح نمی باشد");
        }


        if (!string.IsNullOrWhiteSpace(addServiceDetailDto.NationalCode))
        {
            // A duplicate is counted only when exactly one of ClinicId or OfficeId is set. For
            // example, ClinicId 5 with no OfficeId matches rows whose ClinicId is 5. If both or
            // neither are set, no row matches and the check passes.
            if (await _context.ServiceDetails.AnyAsync(x => x.NationalCode == addServiceDetailDto.NationalCode.Trim() && ((centerInfo.ClinicId.HasValue && !centerInfo.OfficeId.HasValue && x.ClinicId == centerInfo.ClinicId) || (!centerInfo.ClinicId.HasValue && centerInfo.OfficeId.HasValue && x.OfficeId == centerInfo.OfficeId))))
            {
                throw new BadRequestException("کد ملی  وارد شده تکراری می باشد");
            }
        }
        if (addServiceDetailDto.ServiceDetailLabelId.HasValue)
        {
            if (!await _context.ServiceDetailLabels.FilterCenter(centerInfo).AnyAsync(x => x.Id == addServiceDetailDto.ServiceDetailLabelId))
            {
                throw new BadRequestException("کد گروه لیبل صحیح نمی باشد");
            }
        }
        if (addServiceDetailDto.DefaultResultId.HasValue)
        {
            if (!await _context.ServiceResults.FilterCenter(centerInfo).AnyAsync(x => x.Id == addServiceDetailDto.DefaultResultId))
            {
                throw new BadRequestException("کد جواب پیشفرض  صحیح نمی باشد");
            }
        }
        if (addServiceDetailDto.LabKitId.HasValue)
        {
            if (!await _context.LabKits.FilterCenter(centerInfo).AnyAsync(x => x.Id == addServiceDetailDto.LabKitId))
            {
                throw new BadRequestException("کد کیت صحیح نمی باشد");
            }
        }
        // The service row and its custom-id row are written by two separate SaveChangesAsync
        // calls, so the transaction makes them commit together or not at all.
        var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            var service = _mapper.Map<ServiceDetail>(addServiceDetailDto);
            service.SetCenter(centerInfo);
            _context.ServiceDetails.Add(service);
            // This save runs before the custom-id block so that service.Id is filled in before the
            // new ServiceDetailCustomId row references it.
            await _context.SaveChangesAsync();
            // A custom-id row is created when either a custom id or a custom name is given; a name
            // alone skips the uniqueness check below.
            if (addServiceDetailDto.CustomId.HasValue || !string.IsNullOrWhiteSpace(addServiceDetailDto.CustomName))
            {
                if (addServiceDetailDto.CustomId.HasValue)
                {
                    if (await _context.ServiceDetailCustomIds.AnyAsync(x => x.CustomId == addServiceDetailDto.CustomId && x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId))
                    {
                        // Throwing here skips CommitAsync, so disposing the transaction in finally
                        // rolls back the service row that was already saved.
                        throw new BadRequestException("کد اختصاصی وارد شده قبلا برای خدمت دیگری در این مرکز به ثبت رسیده است");
                    }
                }
                _context.ServiceDetailCustomIds.Add(new ServiceDetailCustomId
                {
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId,
                    ServiceDetailId = service.Id,
                    CustomId = addServiceDetailDto.CustomId,
                    CustomName = addServiceDetailDto.CustomName
                });
                await _context.SaveChangesAsync();
            }
            await transaction.CommitAsync();
            return service;
        }
        finally
        {
            await transaction.DisposeAsync();
        }
    }

    public async Task UpdateServiceDetailAsync(EditServiceDetailDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // The entity is loaded with tracking, so the Map call onto it at the end and the final
        // SaveChangesAsync update this same row.
        var service = await _context.ServiceDetails.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (service is null)
        {
            throw new BadRequestException("اطلاعات خدمت در این مرکز یافت نشد");
        }

        if (request.CustomId.HasValue)
        {
            // The service's own custom-id row is excluded, so saving a service again with its
            // current custom id passes.
            if (await _context.ServiceDetailCustomIds.FilterCenter(centerInfo)
                .AnyAsync(x => x.CustomId == request.CustomId && x.ServiceDetailId != service.Id))
            {
                throw new BadRequestException("کد اختصاصی وارد شده قبلا برای خدمت دیگری در این مرکز به ثبت رسیده است");
            }
        }
        if (request.ServiceDetailLabelId.HasValue)
        {
            if (!await _context.ServiceDetailLabels.FilterCenter(centerInfo).AnyAsync(x => x.Id == request.ServiceDetailLabelId))
            {
                throw new BadRequestException("کد گروه لیبل صحیح نمی باشد");
            }
        }
        if (request.UnitId.HasValue)
        {
            if (!await _context.ServiceDetailUnits.FilterCenter(centerInfo).AnyAsync(x => x.Id == request.UnitId))
            {
                throw new BadRequestException("کد واحد خدمت صحیح نمی باشد");
            }
        }
        if (request.DefaultResultId.HasValue)
        {
            if (!await _context.ServiceResults.FilterCenter(centerInfo).AnyAsync(x => x.Id == request.DefaultResultId))
            {
                throw new BadRequestException("کد جواب پیشفرض  صحیح نمی باشد");
            }
        }
        if (request.LabKitId.HasValue)
        {
            if (!await _context.LabKits.FilterCenter(centerInfo).AnyAsync(x => x.Id == request.LabKitId))
            {
                throw new BadRequestException("کد کیت  صحیح نمی باشد");
            }
        }
        // This upserts the service's custom-id row for this center: it adds a row when none
        // exists, otherwise it overwrites both fields, including with nulls from the request.
        var customId = await _context.ServiceDetailCustomIds.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.ServiceDetailId == service.Id);
        // The added or changed row is only written by the SaveChangesAsync at the end, so if the
        // national-code or group check below throws, it stays unsaved in this call.
        if (customId is null)
        {
            _context.ServiceDetailCustomIds.Add(new ServiceDetailCustomId
            {
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
                ServiceDetailId = service.Id,
                CustomId = request.CustomId,
                CustomName = request.CustomName
            });
        }
        else
        {
            customId.CustomId = request.CustomId;
            customId.CustomName = request.CustomName;
        }

        if (!string.IsNullOrWhiteSpace(request.NationalCode))
        {
            // Unlike the add path, this duplicate check uses FilterCenter and excludes the service
            // being edited.
            if (await _context.ServiceDetails.FilterCenter(centerInfo).AnyAsync(x => x.NationalCode == request.NationalCode.Trim() && x.Id != service.Id))
            {
                throw new BadRequestException("کد ملی  وارد شده تکراری می باشد");
            }
        }
        if (!await _context.ServiceDetailGroups.AnyAsync(x => x.Id == request.GroupId))
        {
            throw new BadRequestException("کد نوع خدمت صحیح نمی باشد");
        }
        // Copies the request's fields onto the tracked entity in place rather than creating a new
        // instance.
        _mapper.Map<EditServiceDetailDto, ServiceDetail>(request, service);
        await _context.SaveChangesAsync();
    }
    public async Task DeleteServiceDetailAsync(DeleteCenterObject dto)
    {
        Ensure.ArgumentNotNull(dto, nameof(dto));
        var centerInfo = _centerService.GetCenterId();
        // The includes load the related collections, so the Any check below can see center-service
        // links and RemoveRange has the custom-id rows to delete.
        var serviceDetail = await _context.ServiceDetails
            .Include(x => x.CenterServiceDetails)
            .Include(x => x.ServiceDetailCustomIds)
            .Include(x => x.CenterServiceDetails)
            .FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == dto.Id);
        if (serviceDetail is null)
        {
            throw new BadRequestException("تنها خدمات ثبت شده در این مرکز قابل حذف یا ویرایش می باشند");
        }
        // A service that is linked to any center service cannot be deleted.
        if (serviceDetail.CenterServiceDetails.Any())
        {
            throw new BadRequestException("تنها خدمات ثبت شده در این مرکز قابل حذف یا ویرایش می باشند");
        }
        // The custom-id rows and the service are removed in the same SaveChangesAsync.
        _context.ServiceDetailCustomIds.RemoveRange(serviceDetail.ServiceDetailCustomIds);
        _context.ServiceDetails.Remove(serviceDetail);
        try
        {
            await _context.SaveChangesAsync();
        }
        catch (Exception)
        {
            throw new BadRequestException("اطلاعات این خدمت در برنامه استفاده شده است و قابل حذف نمی باشد");
        }
    }

    /// <summary>
    /// Returns one id/title pair per ServiceDetailResultType value. Cast&lt;int&gt; requires the
    /// enum to be int-based, and each Title comes from GetDisplayName.
    /// </summary>
    public List<SelectListItemDto> GetResultTypes()
    {
        var result = Enum
            .GetValues(typeof(ServiceDetailResultType)).Cast<int>().Select(p => new SelectListItemDto
            {
                Id = p,
                Title = ((ServiceDetailResultType)p).GetDisplayName()
            }).ToList();
        return result;
    }
    IQueryable<ServiceDetail> GetQuery(GetServiceDetailParams request)
    {
        var centerInfo = _centerService.GetCenterId();
        // Shared rows, with no ClinicId and no OfficeId, are visible to every center, along with
        // this center's own rows. The filtered Include loads only this center's custom-id rows for
        // mapping. AsNoTracking keeps the results read-only.
        var query = _context.ServiceDetails
            .Where(x => (x.ClinicId == null && x.OfficeId == null) ||
                (x.OfficeId == centerInfo.OfficeId && x.ClinicId == centerInfo.ClinicId))
            .Include(x => x.ServiceDetailCustomIds.Where(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId)).AsNoTracking().AsQueryable();



        if (!string.IsNullOrEmpty(request.Name))
        {
            // Name matches either the title or this center's custom name for the service.
            query = query.Where(x => x.Title.Contains(request.Name) || x.ServiceDetailCustomIds.Any(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId && c.CustomName.Contains(request.Name)));
        }

        if (request.GroupId != null)
        {
            query = query.Where(x => x.GroupId == request.GroupId);
        }


        if (request.Id != null)
        {
            query = query.Where(x => x.Id == request.Id);
        }
        if (request.NationalCode != null)
        {
            query = query.Where(x => x.NationalCode.Contains(request.NationalCode));

        }
        if (request.SkipCenterTariff != null)
        {
            // ToList runs the tariff query right away, and the resulting id list is then used
            // inside the main query. For example, if the tariff holds services 3 and 7, both are
            // excluded from the result.
            var tariffServices = _context.CenterTariffs.FilterCenter(centerInfo).Where(x => x.Id == request.SkipCenterTariff).SelectMany(x => x.Services.Select(s => s.ServiceDetailId)).ToList();
            query = query.Where(x => tariffServices.All(s => s != x.Id));
        }
        if (!string.IsNullOrWhiteSpace(request.TaminSrvCode))
        {
            query = query.Where(x => x.TaminSrvCode == request.TaminSrvCode);
        }
        if (request.IsDefault != null)
        {
            // When IsDefault is true only shared rows are kept; when it is false only this
            // center's own rows are kept; when it is null both kinds remain.
            query = query.WhereIf(request.IsDefault.Value, x => x.ClinicId == null && x.Office == null);
            query = query.WhereIf(!request.IsDefault.Value, x => x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId);
        }

        if (request.CustomId != null)
        {
            query = query.Where(x => x.ServiceDetailCustomIds.Any(c => c.ClinicId == centerInfo.ClinicId && c.OfficeId == centerInfo.OfficeId && c.CustomId == request.CustomId));
        }
        // Only an explicit true drops child services; false and null apply no filter.
        if (request.SkipChild == true)
        {
            query = query.Where(x => x.ParentId == null);
        }

        if (request.ShowInLabReception != null)
        {
            query = query.Where(x => x.ShowInLabReception == request.ShowInLabReception);
        }

        return query;
    }

    /// <summary>
    /// These six methods differ only in the VisitOrder subtype passed to OrderedServices.
    /// </summary>
    public Task<List<int>> GetLaboratoryServices() => OrderedServices<VisitLaboratory>();

    public Task<List<int>> GetImagingServices() => OrderedServices<VisitImaging>();

    public Task<List<int>> GetUltrasoundServices() => OrderedServices<VisitUltrasound>();

    public Task<List<int>> GetEndoscopyServices() => OrderedServices<VisitEndoscopy>();

    public Task<List<int>> GetAngiographyServices() => OrderedServices<VisitAngiography>();

    public Task<List<int>> GetActionServices() => OrderedServices<VisitAction>();

    /// <summary>
    /// The ids of the services ordered in visits as orders of the kind, each id once.
    /// </summary>
    private Task<List<int>> OrderedServices<TOrder>() where TOrder : VisitOrder =>
        _context.Set<TOrder>().Select(x => x.ServiceDetailId).Distinct().ToListAsync();
}
