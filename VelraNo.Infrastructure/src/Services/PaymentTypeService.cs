/*
 * Creates, updates, lists, searches and deletes payment types, each scoped to the center id from
 * the center service. Reads and lookups go through FilterCenter, so only the current center's rows
 * are seen, and writes set that center on the entity before saving. AutoMapper maps request DTOs
 * onto entities and projects queries into response types. Each write ends with a single
 * SaveChangesAsync on the shared context.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.PaymentType;
using VelraNo.Application.DTOs.Responses.PaymentType;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;
public class PaymentTypeService(ApplicationDbContext context, ICenterService centerService, IMapper mapper) : IScopedDependency, IPaymentTypeService
{
    private readonly ApplicationDbContext _context = context;
    private readonly ICenterService _centerService = centerService;
    private readonly IMapper _mapper = mapper;

    public async Task<PaymentType> CreateAsync(CreatePaymentTypeDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));

        var model = _mapper.Map<PaymentType>(request);

        // The center comes from the center service, not the request, so a new row is stored under
        // the caller's center.
        model.SetCenter(_centerService.GetCenterId());

        _context.PaymentTypes.Add(model);
        await _context.SaveChangesAsync();

        return model;
    }

    public async Task UpdateAsync(UpdatePaymentTypeDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));

        var centerId = _centerService.GetCenterId();

        // Filtering by center before matching the id makes an id from another center look missing,
        // so it throws BadRequestException instead of being updated.
        var model = await _context.PaymentTypes
            .FilterCenter(centerId)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (model == null)
        {
            throw new BadRequestException("اطلاعات نوع پرداخت یافت نشد");
        }

        _mapper.Map(request, model);

        // Setting the center after mapping keeps the tracked entity on the current center,
        // whatever the mapping wrote to it.
        model.SetCenter(centerId);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetPaymentTypeResponse>> GetAsync()
    {
        var centerId = _centerService.GetCenterId();

        return await _context.PaymentTypes
            .FilterCenter(centerId)
            .ProjectTo<GetPaymentTypeResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }
    public async Task<IEnumerable<GetPaymentTypeSelectListResponse>> GetSelectListAsync(string? searchQuery)
    {
        var centerId = _centerService.GetCenterId();

        var query = _context.PaymentTypes
            .FilterCenter(centerId);

        // A null, empty or whitespace query returns the whole center list. Otherwise both sides
        // are lowered, so "cash" matches "Cash Card".
        if (!string.IsNullOrWhiteSpace(searchQuery))
        {
            query = query.Where(x => x.Name.ToLower().Contains(searchQuery.ToLower()));
        }

        return await query
            .ProjectTo<GetPaymentTypeSelectListResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerId = _centerService.GetCenterId();

        // This is the same center-scoped lookup as in update, so a missing or foreign id throws
        // before Remove runs.
        var model = await _context.PaymentTypes
            .FilterCenter(centerId)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (model == null)
        {
            throw new BadRequestException("اطلاعات نوع پرداخت یافت نشد");
        }

        _context.PaymentTypes.Remove(model);
        await _context.SaveChangesAsync();
    }
}
