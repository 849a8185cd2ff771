/*
 * Stores and edits a tree of body organs, each tied to the center returned by ICenterService,
 * which every method reads afresh on each call. Adding and updating map the request with
 * AutoMapper and first check that any given parent id belongs to an organ of the same center;
 * updating also refuses to make an organ its own parent. GetAsync returns the root organs with
 * their children loaded to a fixed depth. DeleteAsync removes an organ together with its direct
 * children, unless the organ has recorded service usage.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.BodyOrgan;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Persistence.DataContext;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Responses.BodyOrgan;
using System.Linq;

namespace VelraNo.Infrastructure.Services
{
    /// <summary>
    /// Manages the per-clinic body organ tree; reads, updates, deletes and parent lookups are scoped
    /// to the current center via FilterCenter.
    /// </summary>
    public class BodyOrganService : IBodyOrganService, IScopedDependency
    {
        private ApplicationDbContext _context;
        private IMapper _mapper;
        private readonly ICenterService _centerService;

        public BodyOrganService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
        {
            _context = context;
            _mapper = mapper;
            _centerService = centerService;
        }

        public async Task<BodyOrgan> AddAsync(AddBodyOrganDto bodyOrganDto)
        {
            Ensure.ArgumentNotNull(bodyOrganDto, nameof(bodyOrganDto));

            var centerInfo = _centerService.GetCenterId();
            // A null ParentId makes the new organ a root, so no parent check is needed.
            if (bodyOrganDto.ParentId != null)
            {
                // The parent must be an organ of the current center.
                if (await _context.BodyOrgans.FilterCenter(centerInfo).AllAsync(x => x.Id != bodyOrganDto.ParentId))
                {
                    throw new BadRequestException("کد والد صحیح نمی باشد");
                }
            }

            var bodyOrgans = _mapper.Map<BodyOrgan>(bodyOrganDto);

            // The center comes from the current context, not from the DTO.
            bodyOrgans.SetCenter(centerInfo);

            _context.BodyOrgans.Add(bodyOrgans);

            await _context.SaveChangesAsync();

            return bodyOrgans;
        }



        public async Task UpdateAsync(UpdateBodyOrganDto bodyOrganDto)
        {
            Ensure.ArgumentNotNull(bodyOrganDto, nameof(bodyOrganDto));

            var centerInfo =  _centerService.GetCenterId();
            // The lookup is scoped to the center, so an id belonging to another center is reported
            // as not found.
            var bodyOrgans = await _context.BodyOrgans.FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Id == bodyOrganDto.Id);

            if (bodyOrgans == null)
            {
                throw new BadRequestException("اطلاعات عضو جهت ویرایش یافت نشد");
            }

            if (bodyOrganDto.ParentId != null)
            {
               // Rejects making an organ its own parent, for example Id 5 with ParentId 5.
               if (bodyOrganDto.Id == bodyOrganDto.ParentId)
                {
                    throw new BadRequestException("کد عضو و والد نمی تواند یکسان باشد");
                }

               // AllAsync is true when no organ of this center has that id, including when the
               // center has no organs at all, so an unknown or foreign parent is rejected.
               if (await _context.BodyOrgans.FilterCenter(centerInfo).AllAsync(x => x.Id != bodyOrganDto.ParentId))
                {
                    throw new BadRequestException("کد والد صحیح نمی باشد");
                }
            }

            // Mapping onto the tracked instance lets change tracking record the modified
            // properties, which SaveChangesAsync then writes.
            bodyOrgans = _mapper.Map(bodyOrganDto, bodyOrgans);

            await _context.SaveChangesAsync();
        }


        public async Task<IEnumerable<GetBodyOrganResponse>> GetAsync()
        {
            var centerInfo = _centerService.GetCenterId();
            // Only roots (ParentId null) are selected, and each Include or ThenInclude fills one
            // more level, so roots plus seven levels of children are returned. AsNoTracking is
            // used because the result is only mapped and read.
            var bodyOrgans = await _context.BodyOrgans.FilterCenter(centerInfo)
                 .Where(x => x.ParentId == null)
                 .Include(x => x.Childs)
                 .ThenInclude(x => x.Childs)
                 .ThenInclude(x => x.Childs)
                 .ThenInclude(x => x.Childs)
                 .ThenInclude(x => x.Childs)
                 .ThenInclude(x => x.Childs)
                 .ThenInclude(x => x.Childs)
                 .AsNoTracking()
                 .ToListAsync();

            return _mapper.Map<IEnumerable<GetBodyOrganResponse>>(bodyOrgans);
        }


        public async Task DeleteAsync(int id)
        {
            var centerInfo = _centerService.GetCenterId();
            // DoneServiceBodyOrgans is loaded for the usage check, and Childs so they can be
            // removed in the same save.
            var bodyOrgans = await _context.BodyOrgans.FilterCenter(centerInfo)
                .Include(x => x.DoneServiceBodyOrgans)
                .Include(x => x.Childs)
                .FirstOrDefaultAsync(x => x.Id == id);

            if (bodyOrgans == null)
            {
                throw new BadRequestException("اطلاعات جهت حذف یافت نشد");
            }

            // An organ referenced by any done-service record cannot be deleted.
            if (bodyOrgans.DoneServiceBodyOrgans.Any())
            {
                throw new BadRequestException("اطلاعات این عضو در برنامه استفاده شده است و قابل حذف نمی باشد");
            }


            // Only direct children are loaded and removed here. They and the parent are deleted in
            // a single SaveChangesAsync.
            _context.BodyOrgans.RemoveRange(bodyOrgans.Childs);
            _context.BodyOrgans.Remove(bodyOrgans);
            
            await _context.SaveChangesAsync();
        }
    }
}
