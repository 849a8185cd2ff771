/*
 * Keeps custom codes that attach an insurance-specific code to a service detail, scoped to the
 * current center. AddAsync and UpdateAsync first run ValidateAsync, which checks that the
 * insurance and service detail exist and that the center has no other row for the same
 * service-detail and insurance pair. They then map the DTO onto the entity, stamp the center and
 * save. UpdateAsync, DeleteAsync and GetAsync only find rows of the current center through
 * FilterCenter.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class ServiceDetailCustomCodeService : IServiceDetailCustomCodeService, IScopedDependency
{
    #region prop

    private ApplicationDbContext _context;
    private IMapper _mapper;
    private ICenterService _centerService;

    #endregion

    #region ctor

    public ServiceDetailCustomCodeService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }

    #endregion

    #region service

    /// <summary>
    /// Returns the new row's Id, which SaveChangesAsync fills in.
    /// </summary>
    public async Task<int> AddAsync(AddServiceDetailCustomCodeDto request)
    {
        Ensure.ArgumentNotNull(request,nameof(request));

        await ValidateAsync(request);

        var data = _mapper.Map<ServiceDetailCustomCode>(request);
        // The center comes from the current context rather than from the request.
        data.SetCenter(_centerService.GetCenterId());
        
        _context.ServiceDetailCustomCodes.Add(data);
        await _context.SaveChangesAsync();
        return data.Id;
    }

    public async Task UpdateAsync(UpdateServiceDetailCustomCodeDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Passing request.Id makes validation ignore the row being edited, so saving a row with
        // its own unchanged pair does not count as a duplicate.
        await ValidateAsync(request,request.Id);

        var centerInfo = _centerService.GetCenterId();

        // Rows of other centers are not found, so trying to edit them gives the not-found error
        // rather than a change.
        var data = await _context.ServiceDetailCustomCodes.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == request.Id);

        if (data is null)
        {
            throw new BadRequestException("اطلاعاتی جهت ویرایش یافت نشد");
        }

        _mapper.Map(request, data);
        // The center is stamped again after mapping, so the row stays with the current center
        // whatever the DTO mapping sets.
        data.SetCenter(_centerService.GetCenterId());

        await _context.SaveChangesAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        // As in UpdateAsync, only rows of the current center can be deleted.
        var data = await _context.ServiceDetailCustomCodes.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);

        if (data is null)
        {
            throw new BadRequestException("اطلاعاتی جهت حذف یافت نشد");
        }

        _context.ServiceDetailCustomCodes.Remove(data);
        await _context.SaveChangesAsync();

    }

    /// <summary>
    /// Returns every code of the current center for one service detail, projected to DTOs by
    /// AutoMapper. An unknown serviceDetailId gives an empty list, not an error.
    /// </summary>
    public async Task<IEnumerable<GetServiceDetailCustomCodeDto>> GetAsync(int serviceDetailId)
    {
        var centerInfo = _centerService.GetCenterId();

        return await _context.ServiceDetailCustomCodes.Include(x=>x.Insurance)
            .FilterCenter(centerInfo)
            .Where(x => x.ServiceDetailId == serviceDetailId)
            .ProjectTo<GetServiceDetailCustomCodeDto>(_mapper.ConfigurationProvider).ToListAsync();
    }

    /// <summary>
    /// UpdateAsync also calls this method, so its DTO must be assignable to
    /// AddServiceDetailCustomCodeDto. existingId is null for an add and the edited row's Id for an
    /// update.
    /// </summary>
    private async Task ValidateAsync(AddServiceDetailCustomCodeDto request, int? existingId = default)
    {
        var centerInfo = _centerService.GetCenterId();

        // AllAsync with != is true when no insurance has that Id, including when the table is
        // empty. The existence checks here and on the next query are not filtered by center.
        if (await _context.Insurances.AllAsync(x=>x.Id !=request.InsuranceId))
        {
            throw new BadRequestException("کد بیمه صحیح نمی باشد");
        }

        if (await _context.ServiceDetails.AllAsync(x=>x.Id!=request.ServiceDetailId))
        {
            throw new BadRequestException("کد خدمت صحیح نمی باشد");
        }

        // For an add, any row with the same pair in this center is a duplicate.
        if (existingId is null)
        {
            if (await _context.ServiceDetailCustomCodes.FilterCenter(centerInfo).AnyAsync(x=>x.ServiceDetailId==request.ServiceDetailId && x.InsuranceId==request.InsuranceId))
            {
                throw new BadRequestException("برای این  خدمت و این بیمه  قبلا کد ثبت شده است از طریق  ویرایش اقدام نمایید");
            }
        }
        else
        {
            // For an update, other rows are still duplicates. If row 5 is edited to the pair row 7
            // already holds, this throws. Keeping row 5's own pair passes.
            if (await _context.ServiceDetailCustomCodes.FilterCenter(centerInfo).AnyAsync(x=>x.Id!=existingId && x.ServiceDetailId==request.ServiceDetailId && x.InsuranceId==request.InsuranceId))
            {
                throw new BadRequestException("برای این  خدمت و این بیمه  قبلا کد ثبت شده است از طریق  ویرایش اقدام نمایید");
            }
        }
    }
    #endregion
}
