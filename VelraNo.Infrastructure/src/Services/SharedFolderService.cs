/*
 * Manages shared folders for the current center through Entity Framework: it creates, updates,
 * lists and deletes them, and it lists the folder types. Each operation is tied to the center from
 * ICenterService, through SetCenter on create and FilterCenter on queries. Create and update first
 * run ValidateAsync, which checks that each listed assistant belongs to a department of the same
 * clinic and office. They then map the DTO with AutoMapper and save. A missing folder or a blocked
 * delete throws BadRequestException.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.SharedFolder;
using VelraNo.Application.DTOs.Responses.SharedFolder;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;


namespace VelraNo.Infrastructure.Services
{
    public class SharedFolderService(ApplicationDbContext context, IMapper mapper, ICenterService centerService) : ISharedFolderService, IScopedDependency
    {
        private readonly ApplicationDbContext _context = context;
        private readonly IMapper _mapper = mapper;
        private readonly ICenterService _centerService = centerService;

        /// <summary>
        /// Validates the request, maps it to a new entity, stamps it with the current center and
        /// saves it. Id is read after SaveChangesAsync so that a key generated by the store is
        /// available.
        /// </summary>
        public async Task<int> CreateAsync(CreateSharedFolderDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            await ValidateAsync(request);

            SharedFolder data = _mapper.Map<SharedFolder>(request);

            data.SetCenter(_centerService.GetCenterId());

            _context.SharedFolders.Add(data);
            await _context.SaveChangesAsync();

            return data.Id;
        }

        public async Task<int> UpdateAsync(UpdateSharedFolderDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            // The update DTO goes through the same assistant check as create before any row is
            // loaded.
            await ValidateAsync(request);

            // The center filter makes a folder from another center look the same as a missing one.
            // Users is loaded so that the tracked collection is present when the request is mapped
            // onto the entity.
            SharedFolder? data = await _context.SharedFolders
                .Include(x => x.Users)
                .FilterCenter(_centerService.GetCenterId())
                .FirstOrDefaultAsync(x => x.Id == request.Id);

            if (data is null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            // Maps onto the tracked entity instead of creating a new one, so SaveChangesAsync
            // writes the changes EF detects.
            _mapper.Map(request, data);

            await _context.SaveChangesAsync();

            return data.Id;
        }

        /// <summary>
        /// A null, empty or whitespace name skips the filter; any other name keeps only folders
        /// whose Name contains it. Results are read without tracking because they are only mapped
        /// to DTOs.
        /// </summary>
        public async Task<IEnumerable<GetSharedFolderDto>> GetAsync(string? name)
        {
            var query = _context.SharedFolders
                .Include(x => x.Users)
                .ThenInclude(x => x.Assistant)
                .FilterCenter(_centerService.GetCenterId());

            if (!string.IsNullOrWhiteSpace(name))
            {
                query = query.Where(x => x.Name.Contains(name));
            }

            var data = await query.AsNoTracking().ToListAsync();

            return _mapper.Map<IEnumerable<GetSharedFolderDto>>(data);
        }

        public async Task DeleteAsync(int id)
        {
            SharedFolder? data = await _context.SharedFolders
                .Include(x => x.Receptions)
                .Include(x => x.Users)
                .FilterCenter(_centerService.GetCenterId())
                .FirstOrDefaultAsync(x => x.Id == id);

            if (data is null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            // A folder that any reception already references cannot be deleted.
            if (data.Receptions.Any())
            {
                throw new BadRequestException("اطلاعات این کارتابل در خدمات ارائه شده استفاده شده است و قابل حذف نمی باشد");
            }

            // The user links are removed along with the folder, so both deletions are saved in one
            // SaveChangesAsync.
            _context.SharedFolderUsers.RemoveRange(data.Users);
            _context.SharedFolders.Remove(data);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Builds one item per SharedFolderType member, with its integer value as Id and its
        /// display name as Title.
        /// </summary>
        public IEnumerable<SelectListItemDto> GetFolderTypes()
        {
            return Enum
                .GetValues(typeof(SharedFolderType))
                .Cast<int>()
                .Select(p => new SelectListItemDto
                {
                    Id = p,
                    Title = ((SharedFolderType)p).GetDisplayName()
                }).ToList();
        }

        /// <summary>
        /// Null or empty Users passes. Otherwise each assistant needs an AssistantDepartment whose
        /// department matches the center's ClinicId and OfficeId. The first assistant without one
        /// throws an error naming its AssistantId. This runs one query per user.
        /// </summary>
        private async Task ValidateAsync(CreateSharedFolderDto request)
        {
            var centerInfo = _centerService.GetCenterId();

            if (request.Users?.Any() == true)
            {
                foreach (var item in request.Users!)
                {
                    if (!await _context.AssistantDepartments.AnyAsync(x => x.AssistantId == item.AssistantId &&
                        x.Department.ClinicId == centerInfo.ClinicId &&
                        x.Department.OfficeId == centerInfo.OfficeId))
                    {
                        throw new BadRequestException($"اطلاعات دستیار با کد {item.AssistantId} یافت نشد");
                    }
                }
            }
        }
    }
}
