/*
 * Creates, edits, lists, fetches and deletes material groups through ApplicationDbContext, mapping
 * between DTOs and the MaterialGroup entity with AutoMapper. Lookups by id throw
 * BadRequestException when no group matches. Deletion is refused while the group still has
 * materials. No center filter is applied to any query.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MaterialGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services
{
    public class MaterialGroupService : IMaterialGroupService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;

        public MaterialGroupService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        public async Task<MaterialGroup> AddAsync(AddMaterialGroupDto materialGroupDto)
        {
            Ensure.ArgumentNotNull(materialGroupDto, nameof(materialGroupDto));
            var data = _mapper.Map<MaterialGroup>(materialGroupDto);
            await _context.MaterialGroups.AddAsync(data);
            await _context.SaveChangesAsync();
            // Returns the tracked entity itself, with its key set by SaveChangesAsync, rather than
            // a response DTO.
            return data;
        }

        public async Task<MaterialGroup> UpdateAsync(EditMaterialGroupDto materialGroupDto)
        {
            Ensure.ArgumentNotNull(materialGroupDto, nameof(materialGroupDto));
            // FindAsync looks up by primary key and can return an already tracked instance without
            // querying the database.
            var data = await _context.MaterialGroups.FindAsync(materialGroupDto.Id);
            if (data == null)
            {
                throw new BadRequestException("اطلاعات گروه یافت نشد");
            }

            // Copies the DTO onto the tracked entity, so the following SaveChangesAsync persists
            // the edits.
            _mapper.Map(materialGroupDto, data);
           
            await _context.SaveChangesAsync();
            return data;
        }

        public async Task<IEnumerable<GetMaterialGroupResponse>> GetAsync(string name)
        {
          
            var query = _context.MaterialGroups.AsQueryable();

            // فیلتر بر اساس نام
            if (!string.IsNullOrEmpty(name))
            {
                query = query.Where(x => x.Title.Contains(name));
            }



            // Matching rows are loaded as full entities first and then mapped to responses in
            // memory.
            var data = _mapper.Map<IEnumerable<GetMaterialGroupResponse>>(await query.ToListAsync());

            return data;
        }
        public async Task<GetMaterialGroupResponse> GetByIdAsync(int id)
        {
            // دریافت اطلاعات از دیتابیس
            var materialGroup = await _context.MaterialGroups
                .FirstOrDefaultAsync(x => x.Id == id);

            if (materialGroup == null)
            {
                throw new BadRequestException("اطلاعات گروه یافت نشد");

            }

            return _mapper.Map<GetMaterialGroupResponse>(materialGroup);
        }
        public async Task DeleteAsync(int id)
        {
            var materialGroup = await _context.MaterialGroups
                .Include(x => x.Materials)
                .FirstOrDefaultAsync(x => x.Id == id);

            if (materialGroup == null)
            {
                throw new BadRequestException("اطلاعات گروه یافت نشد");

            }
            // A null collection and an empty one both allow deletion, while any linked material
            // blocks it with BadRequestException.
            if(materialGroup.Materials!=null && materialGroup.Materials.Any())
            {
                throw new BadRequestException("اطلاعات این این گروه در اقلام مصرفی استفاده شده است و قابل حذف نمی باشد");

            }

            _context.MaterialGroups.Remove(materialGroup);
            await _context.SaveChangesAsync();
        }
    }
}
