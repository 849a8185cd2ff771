/*
 * Manages the links between a department and service detail groups for the current center (clinic
 * or office), which comes from ICenterService. UpdateAsync first checks the department and every
 * requested group against that center. It then replaces the department's existing links with the
 * requested set. GetAsync lists the links with each group's name, and DeleteAsync removes a single
 * link by its id. Each query on departments and link rows is passed through FilterCenter with the
 * current center info.
 */
namespace VelraNo.Infrastructure.Services;

public class DepartmentServiceDetailGroupService(ApplicationDbContext context, ICenterService centerService)
    : IDepartmentServiceDetailGroupService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly ICenterService _centerService = centerService;

    public async Task UpdateAsync(UpdateDepartmentServiceDetailGroupDto request)
    {
        var centerInfo = _centerService.GetCenterId();

        if (!await _context.Departments.FilterCenter(centerInfo).AnyAsync(x =>
            x.Id == request.DepartmentId
        ))
            throw new BadRequestException("کد بخش صحیح نمی باشد");

        foreach (var item in request.ServiceDetailGroupIds)
        {
            var info = await _context.ServiceDetailGroups.Where(x =>
                x.Id == item
            ).Select(x => new
            {
                x.ClinicId,
                x.OfficeId
            }).FirstOrDefaultAsync();

            if (
                info == null
            )
                throw new BadRequestException($"کد گروه خدمات {item} صحیح نمی باشد");

            // In-memory check after loading: a group passes if its ClinicId matches a non-null
            // center ClinicId, or its OfficeId matches a non-null center OfficeId. The null guards
            // stop two null ids from counting as a match. Example: center ClinicId 5 and OfficeId
            // null, group ClinicId 7 and OfficeId null; both tests fail, so the group is rejected.
            if (
                !(centerInfo.ClinicId != null && info.ClinicId == centerInfo.ClinicId) &&
                !(centerInfo.OfficeId != null && info.OfficeId == centerInfo.OfficeId)
            )
                throw new BadRequestException($"تنها گروه هایی که توسط این مرکز به ثبت رسیده اند قابل استفاده می باشند");
        }

        // This runs only after every id has passed validation, so a bad id throws before anything
        // is removed. ExecuteDeleteAsync runs against the database at once and is not part of the
        // SaveChangesAsync call below.
        await _context.DepartmentServiceDetailGroups.FilterCenter(centerInfo).Where(x =>
            x.DepartmentId == request.DepartmentId
        ).ExecuteDeleteAsync();

        // Creates one entity per requested id, repeats included. An empty id list leaves the
        // department with no links.
        var entities = request.ServiceDetailGroupIds.Select(x => new DepartmentServiceDetailGroup()
        {
            DepartmentId = request.DepartmentId,
            ServiceDetailGroupId = x,
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId
        }).ToList();

        _context.DepartmentServiceDetailGroups.AddRange(entities);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetDepartmentServiceDetailGroupResponse>> GetAsync(int departmentId)
    {
        var centerInfo = _centerService.GetCenterId();

        return await _context.DepartmentServiceDetailGroups.FilterCenter(centerInfo).Where(x =>
            x.DepartmentId == departmentId
        ).Select(x => new GetDepartmentServiceDetailGroupResponse()
        {
            Id = x.Id,
            Name = x.ServiceDetailGroup.Name,
            ServiceDetailGroupId = x.ServiceDetailGroupId
        }).ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        // Because of FilterCenter, an id that belongs to another center gets the same error as an
        // id that does not exist.
        var info = await _context.DepartmentServiceDetailGroups.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
            x.Id == id
        );

        if (info == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        _context.DepartmentServiceDetailGroups.Remove(info);

        await _context.SaveChangesAsync();
    }
}
