/*
 * Stores and reads bank-linked POS device records through the EF Core context, with AutoMapper
 * converting between request DTOs, entities and responses. Adding or updating first checks that
 * the referenced bank exists, trims the IP, maps the DTO and saves. Updating, deleting and single
 * reads look the device up by id and throw BadRequestException when none is found. Read queries
 * run without change tracking.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.PosDevice;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class PosDeviceService : IPosDeviceService, IScopedDependency
{
    private ApplicationDbContext _context;
    private IMapper _mapper;
    public PosDeviceService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    public async Task<PosDevice> AddAsync(AddPosDeviceDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The bank check runs before any mapping, so an unknown bank leaves the context untouched.
        await ValidateAsync(request.BankId);

        // Trimming before mapping means the stored IP has no surrounding whitespace.
        request.Ip = request.Ip.Trim();

        var data = _mapper.Map<PosDevice>(request);
        _context.PosDevices.Add(data);
        await _context.SaveChangesAsync();
        return data;
    }

    public async Task UpdateAsync(UpdatePosDeviceDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var dataFromDb = await _context.PosDevices.FindAsync(request.Id);
        if (dataFromDb is null)
            throw new BadRequestException("اطلاعات دستگاه یافت نشد");

        await ValidateAsync(request.BankId);

        request.Ip = request.Ip.Trim();

        // Mapping onto the tracked entity lets SaveChangesAsync write only the changed columns.
        _mapper.Map(request, dataFromDb);
        await _context.SaveChangesAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var data = await _context.PosDevices.FindAsync(id);
        if (data is null)
            throw new BadRequestException("اطلاعات دستگاه یافت نشد");

        _context.PosDevices.Remove(data);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetPosDeviceResponse>> GetAsync(int bankId)
    {
        // Filtering, newest-first ordering and projection all happen in the database query; a bank
        // with no devices yields an empty list.
        return await _context.PosDevices.Where(x => x.BankId == bankId).OrderByDescending(x => x.CreateDate).AsNoTracking().AsQueryable().ProjectTo<GetPosDeviceResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public IEnumerable<SelectListResponseDto> GetDeviceTypes()
    {
        // Every enum value is built and then filtered to PosDeviceType.Index, so at most one
        // entry, titled with its display name, is returned.
        return Enum.GetValues(typeof(PosDeviceType)).Cast<int>()
            .Select(p => new SelectListResponseDto()
            {
                Id = p,
                Title = ((PosDeviceType)p).GetDisplayName()
            }).ToList().Where(x => x.Id == (int)PosDeviceType.Index);
    }

    public async Task<GetPosDeviceResponse> GetByIdAsync(int id)
    {
        var data = await _context.PosDevices.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id);
        if (data is null)
            throw new BadRequestException("اطلاعات دستگاه یافت نشد");

        return _mapper.Map<GetPosDeviceResponse>(data);
    }

    private async Task ValidateAsync(int bankId)
    {
        // AllAsync is true when no bank has this id, including when the Banks table is empty.
        if (await _context.Banks.AllAsync(x => x.Id != bankId))
        {
            throw new BadRequestException("اطلاعات بانک یافت نشد");
        }
    }
}
