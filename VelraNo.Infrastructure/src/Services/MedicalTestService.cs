/*
 * Creates, updates, reads, lists and deletes medical test records through ApplicationDbContext,
 * tying each record to the caller's center as reported by ICenterService. Records whose OfficeId
 * and ClinicId are both null are shared, and the read and list methods show them next to the
 * caller's own center records. Create and update map DTOs onto entities with AutoMapper, while
 * reads map entities to response DTOs. Lookups that find nothing, and deletes that fail, raise
 * BadRequestException.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MedicalTests;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class MedicalTestService : IMedicalTestService, IScopedDependency
{
    #region constructor

    public MedicalTestService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    #endregion

    #region method

    public async Task<MedicalTest> CreateAsync(AddMedicalTestDto medicalTestDto)
    {
        Ensure.ArgumentNotNull(medicalTestDto, nameof(medicalTestDto));

        // The title check covers every row, not only the caller's center, so a title already used
        // by a shared record or by another center blocks creation.
        if (await _context.MedicalTests.AnyAsync(x => x.Title == medicalTestDto.Title))
        {
            throw new BadRequestException("اطلاعات آزمایش های پزشک وارد شده");
        }

        var data = _mapper.Map<MedicalTest>(medicalTestDto);
        // The center is stamped after mapping so the saved row belongs to the caller's center.
        data.SetCenter(_centerService.GetCenterId());
        _context.MedicalTests.Add(data);
        await _context.SaveChangesAsync();
        return data;
    }

    public async Task UpdateAsync(UpdateMedicalTestDto medicalTestDto)
    {
        Ensure.ArgumentNotNull(medicalTestDto, nameof(medicalTestDto));
        var centerInfo = _centerService.GetCenterId();
        // The lookup is narrowed by FilterCenter with the caller's center, so a record it excludes
        // gets the same not-found error as an unknown id.
        var data = await _context.MedicalTests.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == medicalTestDto.Id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات آزمایش های پزشک یافت نشد");
        }

        // Mapping onto the tracked entity lets EF Core change tracking detect the changed
        // properties, so no explicit Update call is needed before saving.
        _mapper.Map(medicalTestDto, data);
        await _context.SaveChangesAsync();
    }

    public async Task<GetMedicalTestResponse> GetByIdAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        // A record is visible if it is shared (both ids null) or both its OfficeId and ClinicId
        // equal the caller's; a record matching only one of the two ids is not returned.
        var data = await _context.MedicalTests
            .Where(x => (x.OfficeId == null && x.ClinicId == null) || (x.OfficeId == centerInfo.OfficeId && x.ClinicId == centerInfo.ClinicId))
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات آزمایش های پزشک یافت نشد");
        }

        return _mapper.Map<GetMedicalTestResponse>(data);
    }

    public async Task<VelraNo.Services.Responses.PagedList.PagedList<GetMedicalTestResponse>>
        GetAsync(GetMedicalTestsParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var query = _context.MedicalTests.AsQueryable();
        var centerInfo = _centerService.GetCenterId();
        // FilterCenter is three-way: true keeps only the caller's center records, false keeps only
        // shared records, and null keeps both.
        if (request.FilterCenter != null && request.FilterCenter.Value)
        {
            query = query.Where(x => x.OfficeId == centerInfo.OfficeId && x.ClinicId == centerInfo.ClinicId);
        }
        else if (request.FilterCenter != null && !request.FilterCenter.Value)
        {
            query = query.Where(x => x.OfficeId == null && x.ClinicId == null);
        }
        else
        {
            query = query.Where(x => (x.OfficeId == null && x.ClinicId == null) || (x.OfficeId == centerInfo.OfficeId && x.ClinicId == centerInfo.ClinicId));
        }

        if (!string.IsNullOrEmpty(request.Name))
        {
            // EF Core translates Contains into a substring match in the query; an empty or null
            // Name applies no title filter.
            query = query.Where(x => x.Title.Contains(request.Name));
        }

        // Paging and mapping to response DTOs are both done inside ToPagedList.
        return await query.ToPagedList<MedicalTest, GetMedicalTestResponse>(_mapper, request.PageNumber,
            request.PageSize);
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var data = await _context.MedicalTests.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);
        if (data == null)
        {
            throw new BadRequestException("اطلاعات آزمایش های پزشک یافت نشد");
        }

        // Any exception from the delete, such as the database rejecting it because other rows
        // still reference the test, is replaced by a BadRequestException, so callers see none of
        // the original error detail.
        try
        {
            _context.MedicalTests.Remove(data);
            await _context.SaveChangesAsync();
        }
        catch (System.Exception)
        {
            throw new BadRequestException("اطلاعات این آزمایش های پزشک در برنامه استفاده شده و قابل حذف نمی باشد");
        }
    }

    #endregion

    #region Fields

    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;

    #endregion
}
