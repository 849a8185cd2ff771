/*
 * Manages the links between assistants and departments, limited to the current center, which is
 * the office and clinic pair returned by the center service. Each method reads that center first
 * and reaches rows only through departments with the same OfficeId and ClinicId, so links of other
 * centers are never found or changed. Creating a link checks that the department belongs to the
 * center and that the pair is new. Deleting keeps at least one link per assistant. Toggling flips
 * IsDelete instead of removing the row. Every write is saved at once through the shared context.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AssistantDepartment;
using VelraNo.Application.DTOs.Responses.AssistantDepartment;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using Microsoft.EntityFrameworkCore;
using AutoMapper;
using AutoMapper.QueryableExtensions;

namespace VelraNo.Infrastructure.Services;
public class AssistantDepartmentService : IAssistantDepartmentService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;

    public AssistantDepartmentService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    public async Task CreateAsync(UpdateAssistantDepartmentDto request)
    {
        Ensure.ArgumentNotNull(request);
        var centerInfo = _centerService.GetCenterId();
        // AllAsync is true when no department of the center has the requested id, including when
        // the center has no departments at all, so both cases reject the request.
        var hasExistingDepartment = await _context.Departments
            .FilterCenter(centerInfo)
            .AllAsync(x => x.Id != request.DepartmentId);
        if (hasExistingDepartment)
        {
            throw new BadRequestException("اطلاعات بخش یافت نشد");
        }
        // This duplicate check looks at DepartmentId and AssistantId only and ignores IsDelete, so
        // a toggled-off pair still blocks a new one.
        var hasExistingAssistantDepartment = await _context.AssistantDepartments
            .AnyAsync(x => x.DepartmentId == request.DepartmentId && x.AssistantId == request.AssistantId);
        if (hasExistingAssistantDepartment)
        {
            throw new BadRequestException("این دستیار قبلا در این بخش به ثبت رسیده است");
        }
    _context.AssistantDepartments.Add(new AssistantDepartment
    {
        AssistantId = request.AssistantId,
        DepartmentId = request.DepartmentId,
        PersonnelNumber = request.PersonnelNumber
    });
    await _context.SaveChangesAsync();
}
    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var assistantDepartment = await _context.AssistantDepartments.FirstOrDefaultAsync(x => x.Department.OfficeId == centerInfo.OfficeId && x.Department.ClinicId == centerInfo.ClinicId && x.Id == id);
        if (assistantDepartment == null)
        {
            throw new BadRequestException("اطلاعات درخوستی یافت نشد");
        }

        // The count covers every link the assistant has in this center, whatever its IsDelete
        // value. For example, an assistant with links in departments 3 and 5 gives a count of 2,
        // so one link can be removed, but the last remaining link is refused.
        var count = _context.AssistantDepartments.Count(x =>
            x.Department.OfficeId == centerInfo.OfficeId &&
            x.Department.ClinicId == centerInfo.ClinicId &&
            x.AssistantId == assistantDepartment.AssistantId);
        if (count == 1)
        {
            throw new BadRequestException("حذف این بخش امکان‌پذیر نیست؛ دستیار باید حداقل یک بخش فعال داشته باشد");
        }
    _context.AssistantDepartments.Remove(assistantDepartment);
    await _context.SaveChangesAsync();
}

public async Task ToggleActiveAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var assistantDepartment = await _context.AssistantDepartments.FirstOrDefaultAsync(x => x.Department.OfficeId == centerInfo.OfficeId && x.Department.ClinicId == centerInfo.ClinicId && x.Id == id);
        if (assistantDepartment == null)
        {
            throw new BadRequestException("اطلاعات درخوستی یافت نشد");
        }
        // Each call inverts the flag, so calling twice restores the original state; the row itself
        // is kept.
        assistantDepartment.IsDelete = !assistantDepartment.IsDelete;
        await _context.SaveChangesAsync();
    }


    public async Task<IEnumerable<GetAssistantDepartmentDto>> GetAsync(int assistantId)
    {
        var centerInfo = _centerService.GetCenterId();
        // The result lists the assistant's links in this center whether IsDelete is set or not.
        return await _context.AssistantDepartments.Include(x => x.Department)
            .Where(x => x.Department.OfficeId == centerInfo.OfficeId && x.Department.ClinicId == centerInfo.ClinicId && x.AssistantId == assistantId).ProjectTo<GetAssistantDepartmentDto>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task UpdateDefaultRoomIdAsync(int assistantId, int roomId, int departmentId)
    {
        var centerInfo = _centerService.GetCenterId();
        var item = await _context.AssistantDepartments
            .FirstOrDefaultAsync(x => x.Department.OfficeId == centerInfo.OfficeId && x.Department.ClinicId == centerInfo.ClinicId && x.DepartmentId == departmentId && x.AssistantId == assistantId);

        // When no link matches the assistant, department and center, the method returns without
        // saving and without an error.
        if (item != null)
        {
            item.DefaultRoomId = roomId;
            await _context.SaveChangesAsync();
        }
    }
}
