  /*
   * Creates, updates, reads, lists and deletes departments, and lists the DepartmentType values.
   * Update, single read and delete look a department up by id under the center from
   * CenterService.GetCenterId via FilterCenter, and throw BadRequestException when it is not found
   * there. The two create methods instead take center information from their arguments through
   * SetCenter. The list method filters by the OfficeId and ClinicId carried in its parameters.
   * AutoMapper maps between DTOs, entities and responses.
   */
  using AutoMapper;
  using VelraNo.Application.DTOs.Requests.Departmetns;
  using VelraNo.Application.DTOs.Responses;
  using VelraNo.Persistence.DataContext;
  using VelraNo.Domain.Entities.Departments;
  using Microsoft.EntityFrameworkCore;
  using VelraNo.Persistence.Extensions;
  using VelraNo.Application.Exceptions;
  using VelraNo.Services.Dto.Requests;
  using VelraNo.Application.Contracts.Services;
  using VelraNo.Application.Contracts.Services.Common;
  using VelraNo.Application.Helpers;
  using VelraNo.Shared.AppEnums;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using VelraNo.Application.Extensions;

  namespace VelraNo.Infrastructure.Services;

  public class DepartmentService : IDepartmentService, IScopedDependency
  {
      private ApplicationDbContext _context;
      private readonly ICenterService CenterService;
      private readonly IMapper _Mapper;

      public DepartmentService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
      {
          _context = context;
          CenterService = centerService;
          _Mapper = mapper;
      }

      public async Task<Department> CreateAsync(AddDepartmentDto departmentDto)
      {
          Ensure.ArgumentNotNull(departmentDto, nameof(departmentDto));

          var data = _Mapper.Map<Department>(departmentDto);
          // SetCenter takes the center from the request DTO itself, not from CenterService.
          data.SetCenter(departmentDto);
          _context.Departments.Add(data);
          await _context.SaveChangesAsync();

          return data;
      }

      public async Task UpdateAsync(UpdateDepartmentDto departmentDto)
      {
          Ensure.ArgumentNotNull(departmentDto, nameof(departmentDto));
          var center = CenterService.GetCenterId();
          var data = await _context.Departments.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == departmentDto.Id);
          if (data == null)
          {
              throw new BadRequestException($"اطلاعات دپارتمان یافت نشد");
          }
          // Mapping onto the tracked entity is enough for SaveChangesAsync to write the changes.
          // The center is not set again here.
          _Mapper.Map(departmentDto, data);
          await _context.SaveChangesAsync();
      }

      public async Task<GetDepartmentResponse> GetByIdAsync(int id)
      {
          var center = CenterService.GetCenterId();
          // Departments outside the current center are filtered out, so they raise the same
          // not-found exception as a missing id.
          var data = await _context.Departments.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == id);
          if (data == null)
          {
              throw new BadRequestException($"اطلاعات دپارتمان یافت نشد");
          }
          return _Mapper.Map<GetDepartmentResponse>(data);
      }

      public async Task<IEnumerable<GetDepartmentResponse>> GetAsync(GetDepartmentsParams getDepartments)
      {
          Ensure.ArgumentNotNull(getDepartments, nameof(getDepartments));

          // Scoping comes from the OfficeId and ClinicId in the parameters, both compared for
          // equality, rather than from CenterService.
          var query = _context.Departments.Where(x => x.OfficeId == getDepartments.OfficeId && x.ClinicId ==
  getDepartments.ClinicId);
          // A null or empty Name adds no filter. Otherwise Title must contain Name as a substring.
          if (!string.IsNullOrEmpty(getDepartments.Name))
          {
              query = query.Where(x => x.Title.Contains(getDepartments.Name));
          }
          
          // AsNoTracking is used because the entities are only read and mapped, never saved.
          var datas = await query.AsNoTracking().ToListAsync();
          return _Mapper.Map<IEnumerable<GetDepartmentResponse>>(datas);
      }

      public async Task DeleteAsync(int id)
      {
          var center = CenterService.GetCenterId();
          var data = await _context.Departments.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == id);
          if (data == null)
          {
              throw new BadRequestException($"اطلاعات دپارتمان یافت نشد");
          }
          // Any exception from Remove or SaveChangesAsync is replaced by a BadRequestException
          // with a fixed message, so the original exception does not reach the caller.
          try
          {
              _context.Departments.Remove(data);
              await _context.SaveChangesAsync();

          }
          catch (Exception)
          {
              throw new BadRequestException($"اطلاعات این دپارتمان در برنامه استفاده شده و قابل حذف نمی باشد");
          }
      }

        public async Task<Department> CreateForAppAsync(string name, BaseCenterDto centerInfo)
        {
            // Builds a department of type General from only a name and the passed center info,
            // with no argument check, then saves it.
            var data = new Department()
            {
                Title = name,
                Type = DepartmentType.General
            };
            data.SetCenter(centerInfo);
            _context.Departments.Add(data);
            await _context.SaveChangesAsync();

            return data;
        }
        public IEnumerable<SelectListItemDto> GetTypes()
        {
            // Each DepartmentType member becomes one item holding its integer value as Id and its
            // display name as Title.
            var data = Enum.GetValues(typeof(DepartmentType)).Cast<int>()
                .Select(p => new SelectListItemDto
                {
                    Id = p,
                    Title = ((DepartmentType)p).GetDisplayName()
                }).ToList();

            return data;
        }
    }
