/*
 * Manages which departments a doctor belongs to in the current center, given by ICenterService.
 * Create, delete, toggle and read are limited to departments in that center's office and clinic.
 * The two checks before a write throw BadRequestException with a user-facing message. Delete
 * refuses to remove a doctor's last department link in the center. Results are projected to DTOs
 * through AutoMapper.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorDepartment;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public class DoctorDepartmentService : IDoctorDepartmentService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;

    public DoctorDepartmentService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    #region C

    public async Task CreateAsync(CreateDoctorDepartmentDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The center comes from ICenterService, not from the request.
        var centerInfo = _centerService.GetCenterId();

        // AllAsync is true when no department in the center has this id, including when the center
        // has none, so an unknown department is rejected.
        if (await _context.Departments.FilterCenter(centerInfo).AllAsync(x => x.Id != request.DepartmentId))
        {
            throw new BadRequestException("اطلاعات بخش یافت نشد");
        }

        // This duplicate check looks at every doctor-department row for the pair, with no center
        // filter.
        if (await _context.DoctorDepartments.AnyAsync(x =>
                x.DepartmentId == request.DepartmentId && x.DoctorId == request.DoctorId))
        {
            throw new BadRequestException("این پزشک قبلا در این بخش به ثبت رسیده است");
        }

        _context.DoctorDepartments.Add(new DoctorDepartment
        {
            DoctorId = request.DoctorId,
            DepartmentId = request.DepartmentId,
            TechnicalAssistant = request.TechnicalAssistant
        });
        await _context.SaveChangesAsync();
    }

    #endregion

    #region D

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        // Filtering by the department's office and clinic keeps a caller from reaching a row in
        // another center by id.
        var doctorDepartment = await _context.DoctorDepartments.FirstOrDefaultAsync(x =>
            x.Department.OfficeId == centerInfo.OfficeId &&
            x.Department.ClinicId == centerInfo.ClinicId &&
            x.Id == id);

        if (doctorDepartment == null)
        {
            throw new BadRequestException("اطلاعات درخوستی یافت نشد");
        }

        // A count of exactly 1 means this row is the doctor's only department in the center, so
        // deleting it is refused.
        if (_context.DoctorDepartments.Count(x =>
                x.Department.OfficeId == centerInfo.OfficeId &&
                x.Department.ClinicId == centerInfo.ClinicId &&
                x.DoctorId == doctorDepartment.DoctorId) == 1)
        {
            throw new BadRequestException("حذف این بخش امکان‌پذیر نیست؛ پزشک باید حداقل یک بخش فعال داشته باشد");
        }

        _context.DoctorDepartments.Remove(doctorDepartment);

        await _context.SaveChangesAsync();
    }

    #endregion

    #region G

    public async Task ToggleActiveAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var doctorDepartment = await _context.DoctorDepartments.FirstOrDefaultAsync(x =>
            x.Department.OfficeId == centerInfo.OfficeId &&
            x.Department.ClinicId == centerInfo.ClinicId &&
            x.Id == id);

        // The row is handled through BaseEntity only to flip its IsDelete flag.
        BaseEntity entity = doctorDepartment;
        if (entity == null)
        {
            throw new BadRequestException("اطلاعات درخوستی یافت نشد");
        }

        // Each call flips the flag, so two calls put the row back to its starting value.
        entity.IsDelete = !entity.IsDelete;

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetDoctorDepartmentDto>> GetAsync(int doctorId)
    {
        var centerInfo = _centerService.GetCenterId();

        // ProjectTo builds the DTO shape in the query itself.
        return await _context.DoctorDepartments.Include(x => x.Department).Where(x =>
            x.Department.OfficeId == centerInfo.OfficeId &&
            x.Department.ClinicId == centerInfo.ClinicId &&
            x.DoctorId == doctorId)
            .ProjectTo<GetDoctorDepartmentDto>(_mapper.ConfigurationProvider).ToListAsync();
    }

    #endregion

    #region U

    public async Task UpdateDefaultRoomIdAsync(int[] doctorIds, int roomId, int departmentId)
    {
        // A null or empty array returns with no query.
        if (doctorIds?.Any() != true)
        {
            return;
        }

        // Rows are matched only by department and doctor ids; no center filter is applied here.
        var doctorDepartments = await _context.DoctorDepartments.Where(x =>
                x.DepartmentId == departmentId && doctorIds.Contains(x.DoctorId))
            .ToListAsync();

        // No save is made when no row matches.
        if (doctorDepartments.Any())
        {
            doctorDepartments.ForEach(x => x.DefaultRoomId = roomId);
            await _context.SaveChangesAsync();
        }
    }

    #endregion
}
