/*
 * Manages the links between a doctor and medical tests. Each row is stamped with the clinic and
 * office that _centerService.GetCenterId returns, and every read, replace and delete is narrowed
 * with FilterCenter to that same center. Create adds one row per requested test id. Update swaps
 * out the doctor's whole set inside a transaction. The list query applies optional doctor and test
 * filters before paging and mapping through AutoMapper, and every write goes through the injected
 * context and ends with SaveChangesAsync.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorMedicalTests;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public class DoctorMedicalTestService : IDoctorMedicalTestService, IScopedDependency
{
    private readonly ApplicationDbContext context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;

    public DoctorMedicalTestService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
    {
        this.context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    public async Task CreateAsync(AddDoctorMedicalTestDto medicalTestDto)
    {
        Ensure.ArgumentNotNull(medicalTestDto, nameof(medicalTestDto));

        var centerInfo = _centerService.GetCenterId();
        // Builds one entity per id in MedicalTestIds. For example, ids [3, 7] for doctor 5 give
        // the rows (5,3) and (5,7), both carrying the current ClinicId and OfficeId. Nothing here
        // checks for duplicates or for existing links, and an empty list still calls
        // SaveChangesAsync.
        var entities = medicalTestDto.MedicalTestIds.Select(x => new DoctorMedicalTest
        {
            DoctorId = medicalTestDto.DoctorId,
            MedicalTestId = x,
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId
        }).ToList();

        await context.DoctorMedicalTests.AddRangeAsync(entities);
        await context.SaveChangesAsync();
    }

    public async Task UpdateAsync(UpdateDoctorMedicalTestDto medicalTestDto)
    {
        Ensure.ArgumentNotNull(medicalTestDto, nameof(medicalTestDto));

        var centerInfo = _centerService.GetCenterId();

        // The delete and the insert below are both saved by one SaveChangesAsync, and that save
        // must run before the commit so both changes land under this transaction.
        await context.Database.BeginTransactionAsync();

        // Loads only this doctor's links in the current center, so links stored under other
        // centers are left untouched.
        var doctorMedicalTest = await context.DoctorMedicalTests.FilterCenter(centerInfo)
            .Where(x => x.DoctorId == medicalTestDto.DoctorId)
            .ToListAsync();

        // Removing and re-adding replaces the whole set. With a current set [1,2] and a requested
        // set [2,4], rows 1 and 2 are deleted and rows 2 and 4 are inserted as new entities.
        context.DoctorMedicalTests.RemoveRange(doctorMedicalTest);

        var medicalTests = medicalTestDto.MedicalTestIds.Select(x => new DoctorMedicalTest
        {
            DoctorId = medicalTestDto.DoctorId,
            MedicalTestId = x,
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId
        }).ToList();

        await context.DoctorMedicalTests.AddRangeAsync(medicalTests);

        await context.SaveChangesAsync();
        await context.Database.CommitTransactionAsync();
    }

    public async Task<GetDoctorMedicalTestResponse?> GetByIdAsync(int id)
    {
        var center = _centerService.GetCenterId();
        var medicalTest= await context.DoctorMedicalTests.FilterCenter(center)
            .Include(x => x.Doctor.User)
            .Include(x => x.MedicalTest)
            .FirstOrDefaultAsync(x => x.Id == id);

        // A row that exists only under another center is also treated as not found here.
        if (medicalTest == null)
        {
            throw new BadRequestException("اطلاعات آزمایش های پزشک یافت نشد");
        }

        return _mapper.Map<GetDoctorMedicalTestResponse>(medicalTest);
    }

    public async Task<PagedList<GetDoctorMedicalTestResponse>> GetAsync(GetDoctorMedicalTestsParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        var query = context.DoctorMedicalTests.FilterCenter(centerInfo)
            .Include(x => x.Doctor.User)
            .Include(x => x.MedicalTest)
            .AsQueryable();

        // A null or empty array adds no filter. When both arrays are given, the conditions
        // combine, so a row must match a listed doctor and a listed test.
        if (request.DoctorIds is { Length: > 0 })
        {
            query = query.Where(x => request.DoctorIds.Contains(x.DoctorId));
        }

        if (request.MedicalTestIds is { Length: > 0 })
        {
            query = query.Where(x => request.MedicalTestIds.Contains(x.MedicalTestId));
        }

        // Paging and the mapping to GetDoctorMedicalTestResponse both happen in ToPagedList, which
        // uses request.PageNumber and request.PageSize.
        return await query.ToPagedList<DoctorMedicalTest, GetDoctorMedicalTestResponse>(_mapper, request.PageNumber, request.PageSize);
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var medicalTest = await context.DoctorMedicalTests.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (medicalTest == null)
        {
            throw new BadRequestException("اطلاعات آزمایش های پزشک یافت نشد");
        }

        // Any exception from the remove or the save is replaced by a BadRequestException, so the
        // original exception is not passed on to the caller.
        try
        {
            context.DoctorMedicalTests.Remove(medicalTest);
            await context.SaveChangesAsync();
        }
        catch
        {
            throw new BadRequestException("اطلاعات این آزمایش های پزشک در برنامه استفاده شده و قابل حذف نمی باشد");
        }
    }
}
