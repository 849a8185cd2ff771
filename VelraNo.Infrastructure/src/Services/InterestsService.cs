/*
 * Maintains the interest titles stored in the Interests table, using AutoMapper between DTOs and
 * entities and committing each change with SaveChangesAsync. Deletion checks references in code:
 * an interest that any patient is linked to through PatientInterests cannot be removed.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Interests;
using VelraNo.Application.DTOs.Responses.Interests;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Helpers;

namespace VelraNo.Infrastructure.Services
{
    public class InterestsService : IInterestsService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;

        public InterestsService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        /// <summary>
        /// Returns nothing, so a caller that needs the new row's id must look it up separately.
        /// </summary>
        public async Task AddAsync(AddInterestDto addInterestDto)
        {
            Ensure.ArgumentNotNull(addInterestDto, nameof(addInterestDto));
            var data = _mapper.Map<Interests>(addInterestDto);
            await _context.Interests.AddAsync(data);
            await _context.SaveChangesAsync();
        }

        public async Task UpdateAsync(UpdateInterestDto updateInterestDto)
        {
            Ensure.ArgumentNotNull(updateInterestDto, nameof(updateInterestDto));
            var existingEntity = await _context.Interests.FindAsync(updateInterestDto.Id);
            if (existingEntity is null)
            {
                throw new BadRequestException("اطلاعات علاقه مندی ها یافت نشد");
            }
            // Mapping onto the tracked entity lets the change tracker pick up the edited
            // properties for the save below.
            _mapper.Map(updateInterestDto, existingEntity);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<GetInterestResponse>> GetAsync(string? name)
        {
            var query = _context.Interests.AsQueryable();
            // A null, empty or whitespace-only name skips the filter, and every interest is
            // returned.
            if (!string.IsNullOrWhiteSpace(name))
            {
                query = query.Where(x => x.Title.Contains(name));
            }
            var intrestList = _mapper.Map<IEnumerable<GetInterestResponse>>(await query.AsNoTracking().ToListAsync());
            return intrestList;
        }

        public async Task DeleteAsync(int id)
        {
            // PatientInterests is loaded with the interest so the reference check below can see
            // the links without another query.
            var interests = await _context.Interests.Include(x => x.PatientInterests).FirstOrDefaultAsync(x => x.Id == id);
            if (interests is null)
            {
                throw new BadRequestException("اطلاعات علاقه مندی ها یافت نشد");
            }
            // One linked patient is enough to block the delete; only an interest with no links is
            // removed.
            if (interests.PatientInterests.Any())
            {
                throw new BadRequestException("اطلاعات این علاقه مندی در برنامه استفاده شده است و قابل حذف نمی باشد");
            }
            _context.Interests.Remove(interests);
            await _context.SaveChangesAsync();
        }
    }
}
