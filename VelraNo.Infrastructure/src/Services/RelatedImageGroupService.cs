/*
 * Creates, updates, lists and deletes related-image groups through the EF Core context, with
 * AutoMapper turning request DTOs into entities and entities into response DTOs. Each write method
 * saves at once, so a call is a complete unit of work. A missing record, or a group that still has
 * images, raises BadRequestException.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.RelatedImageGroup;
using VelraNo.Application.DTOs.Responses.RelatedImageGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services
{
    public class RelatedImageGroupService : IRelatedImageGroupService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;

        public RelatedImageGroupService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        public async Task<RelatedImageGroup> AddAsync(AddRelatedImageGroupDto addRelatedImageGroupDto)
        {
            Ensure.ArgumentNotNull(addRelatedImageGroupDto, nameof(addRelatedImageGroupDto));
            var data = _mapper.Map<RelatedImageGroup>(addRelatedImageGroupDto);
            await _context.RelatedImageGroups.AddAsync(data);
            await _context.SaveChangesAsync();
            // After SaveChangesAsync the tracked entity carries any key the database generated, so
            // the caller gets the stored Id.
            return data;
        }

        public async Task UpdateAsync(UpdateRelatedImageGroupDto updateRelatedImageGroupDto)
        {
            Ensure.ArgumentNotNull(updateRelatedImageGroupDto, nameof(updateRelatedImageGroupDto));
            // FindAsync looks at entities the context already tracks before it queries the
            // database.
            var data = await _context.RelatedImageGroups.FindAsync(updateRelatedImageGroupDto.Id);
            if (data == null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            // Mapping onto the tracked instance lets change tracking see which properties changed,
            // so SaveChangesAsync issues an update and not an insert.
            _mapper.Map(updateRelatedImageGroupDto, data);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<GetRelatedImageGroupsResponse>> GetAsync(GetRelatedImageGroupsParams reqImageGroupsParams)
        {
            Ensure.ArgumentNotNull(reqImageGroupsParams, nameof(reqImageGroupsParams));

            // ProjectTo turns the mapping into the SQL select, so only the response columns are
            // read; both DoctorId and PatientId must match, and no match gives an empty list.
            var data = await _context.RelatedImageGroups
                 .Where(x => x.DoctorId == reqImageGroupsParams.DoctorId && x.PatientId == reqImageGroupsParams.PatientId)
                 .ProjectTo<GetRelatedImageGroupsResponse>(_mapper.ConfigurationProvider)
                 .ToListAsync();
            return data;
        }

        public async Task DeleteAsync(int id)
        {
            // Include loads RelatedImages so the Any check below sees the group's images.
            var data = await _context.RelatedImageGroups
                .Include(x => x.RelatedImages)
                .FirstOrDefaultAsync(x => x.Id == id);
            if (data == null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }
            // A group that still has images is refused rather than deleted.
            if (data.RelatedImages.Any())
            {
                throw new BadRequestException("اطلاعات این گروه در برنامه استفاده شده است و قابل حذف نمی باشد");
            }
            _context.RelatedImageGroups.Remove(data);
            await _context.SaveChangesAsync();
        }
    }
}
