/*
 * Manages the links between secretaries and departments, always limited to the office and clinic
 * that the center service reports for the current call. Each method first reads that center info
 * and then filters departments by its OfficeId and ClinicId, so rows belonging to another center
 * look missing. Create and Delete enforce the rules on duplicate pairs and on keeping the last
 * active link. Toggle only flips the IsDelete flag, and Get returns all matching links whether
 * active or not.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.SecretaryDepartment;
using VelraNo.Application.DTOs.Responses.SecretaryDepartment;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class SecretaryDepartmentService : ISecretaryDepartmentService, IScopedDependency
{
    private ApplicationDbContext context;
    private ICenterService _centerService;
    private IMapper _mapper;

    public SecretaryDepartmentService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
    {
        this.context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    public async Task CreateAsync(CreateSecretaryDepartmentDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The department check uses this center info, so a department id from another office or
        // clinic is refused just as a missing one would be.
        var centerInfo = _centerService.GetCenterId();

        if (!await context.Departments.AnyAsync(x =>
                x.Id == request.DepartmentId &&
                x.OfficeId == centerInfo.OfficeId &&
                x.ClinicId == centerInfo.ClinicId))
        {
            throw new BadRequestException("اطلاعات بخش یافت نشد");
        }

        // Any existing row for the pair blocks creation, including rows marked IsDelete.
        if (await context.SecretaryDepartments.AnyAsync(x => x.DepartmentId == request.DepartmentId && x.SecretaryId == request.SecretaryId))
        {
            throw new BadRequestException("این منشی قبلا در این بخش به ثبت رسیده است");
        }

        context.SecretaryDepartments.Add(new SecretaryDepartment()
        {
            SecretaryId = request.SecretaryId,
            DepartmentId = request.DepartmentId,
            PersonnelNumber = request.PersonnelNumber
        });

        // The new row is stored only here, so a failure above leaves nothing written.
        await context.SaveChangesAsync();

    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        // Scoping goes through the Department navigation, so an id from another center gets the
        // same not-found error as an unknown id.
        var secretaryDepartment = await context.SecretaryDepartments.FirstOrDefaultAsync(x =>
            x.Department.OfficeId == centerInfo.OfficeId &&
            x.Department.ClinicId == centerInfo.ClinicId && x.Id == id);

        if (secretaryDepartment == null)
        {
            throw new BadRequestException("اطلاعات درخوستی یافت نشد");
        }
            
        // Counts the active assignments of this secretary in the current office and clinic,
        // IsDelete ones excluded. When this row is active, a count of exactly 1 means it is the last.
        if (!secretaryDepartment.IsDelete && context.SecretaryDepartments.Count(x =>
                x.Department.OfficeId == centerInfo.OfficeId &&
                x.Department.ClinicId == centerInfo.ClinicId &&
                !x.IsDelete &&
                x.SecretaryId == secretaryDepartment.SecretaryId) == 1)
        {
            throw new BadRequestException("حذف این بخش امکان‌پذیر نیست؛ منشی باید حداقل یک بخش فعال داشته باشد");
        }


        // Removal deletes the row for good. For example, a secretary with two active links may
        // delete one, because the count is 2, but the last one is then refused.
        context.SecretaryDepartments.Remove(secretaryDepartment);
        await context.SaveChangesAsync();

    }

    public async Task ToggleActiveAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var secretaryDepartment = await context.SecretaryDepartments.FirstOrDefaultAsync(x =>
            x.Department.OfficeId == centerInfo.OfficeId &&
            x.Department.ClinicId == centerInfo.ClinicId && x.Id == id);

        if (secretaryDepartment == null)
        {
            throw new BadRequestException("اطلاعات درخوستی یافت نشد");
        }


        // This flips a flag instead of removing the row, so the pair still blocks a second
        // CreateAsync.
        secretaryDepartment.IsDelete = !secretaryDepartment.IsDelete;

        await context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetSecretaryDepartmentDto>> GetAsync(int secretaryId)
    {
        var centerInfo = _centerService.GetCenterId();

        // No IsDelete filter is applied, so inactive links are returned too. ProjectTo builds the
        // DTO in the query, and the result is an empty list when nothing matches.
        return await context.SecretaryDepartments.Include(x => x.Department)
            .Where(x =>
                x.Department.OfficeId == centerInfo.OfficeId &&
                x.Department.ClinicId == centerInfo.ClinicId && x.SecretaryId == secretaryId).ProjectTo<GetSecretaryDepartmentDto>(_mapper.ConfigurationProvider).ToListAsync();
    }
}
