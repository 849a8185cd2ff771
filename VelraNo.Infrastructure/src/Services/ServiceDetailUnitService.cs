/*
 * Manages service detail units that belong to the current center. Every read, update, delete and
 * toggle first gets the center id from ICenterService and filters ServiceDetailUnits through
 * FilterCenter, so a unit belonging to another center is treated as not found. Creation stamps the
 * new unit with that same center id. IsDelete works as a soft-delete flag that ToggleAsync flips;
 * GetAsync returns units whether flagged or not, while GetSelectListAsync leaves flagged units
 * out. DeleteAsync removes the row for real and turns any save failure into a BadRequestException.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceDetailUnit;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services
{
    public class ServiceDetailUnitService : IServiceDetailUnitService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly ICenterService _centerService;

        public ServiceDetailUnitService(ApplicationDbContext context, ICenterService centerService)
        {
            _context = context;
            _centerService = centerService;
        }

        public async Task<ServiceDetailUnit> CreateAsync(CreateServiceDetailUnitDto request)
        {
            ArgumentNullException.ThrowIfNull(request);

            var serviceDetailUnit = new ServiceDetailUnit()
            {
                Name = request.Name
            };
            // The center id comes from ICenterService, not the request, and is set before Add so
            // the row is saved under the caller's center.
            serviceDetailUnit.SetCenter(_centerService.GetCenterId());
            _context.ServiceDetailUnits.Add(serviceDetailUnit);

            // The entity is returned only after the save completes, so any key the database
            // generated is already on it.
            await _context.SaveChangesAsync();
            return serviceDetailUnit;
        }

        public async Task UpdateAsync(UpdateServiceDetailUnitDto request)
        {
            ArgumentNullException.ThrowIfNull(request);

            var centerId = _centerService.GetCenterId();
            var entity = await _context.ServiceDetailUnits.FilterCenter(centerId)
                .FirstOrDefaultAsync(x => x.Id == request.Id);
            // Null covers both an id that does not exist and an id that belongs to another center,
            // because the query is already filtered by center.
            if (entity == null)
            {
                throw new BadRequestException("اطلاعات واحد خدمت یافت نشد");
            }

            // Only Name is copied; center and IsDelete keep their stored values, and the tracked
            // entity is saved without an explicit Update call.
            entity.Name = request.Name;
            await _context.SaveChangesAsync();
        }

        public async Task<GetServiceDetailUnitDto> GetByIdAsync(int id)
        {
            var centerId = _centerService.GetCenterId();
            var entity = await _context.ServiceDetailUnits.FilterCenter(centerId).FirstOrDefaultAsync(x => x.Id == id);
            if (entity == null)
            {
                throw new BadRequestException("اطلاعات وضعیت پذیرش یافت نشد");
            }
            return new GetServiceDetailUnitDto
            {
                Id = entity.Id,
                Name = entity.Name,
                IsDelete = entity.IsDelete
            };
        }


        public async Task<IEnumerable<GetServiceDetailUnitDto>> GetAsync()
        {
            var centerId = _centerService.GetCenterId();
            var query = await _context.ServiceDetailUnits.FilterCenter(centerId)
                    .Select(x => new GetServiceDetailUnitDto()
                    {
                        Id = x.Id,
                        Name = x.Name,
                        IsDelete = x.IsDelete
                    })
                    .ToListAsync();
            return query;
        }

        public async Task<IEnumerable<ServiceDetailUnitSelectListDto>> GetSelectListAsync()
        {
            var centerId = _centerService.GetCenterId();
            // Units flagged IsDelete are dropped here, unlike in GetAsync.
            var query = await _context.ServiceDetailUnits.FilterCenter(centerId).Where(x => !x.IsDelete)
                    .Select(x => new ServiceDetailUnitSelectListDto()
                    {
                        Id = x.Id,
                        Name = x.Name,
                    })
                    .ToListAsync();
            return query;
        }

        public async Task DeleteAsync(int id)
        {
            var centerId = _centerService.GetCenterId();
            var entity = await _context.ServiceDetailUnits.FilterCenter(centerId).FirstOrDefaultAsync(x => x.Id == id);
            if (entity == null)
            {
                throw new BadRequestException("اطلاعات واحد خدمت یافت نشد");
            }

            _context.ServiceDetailUnits.Remove(entity);
            // Any exception from the save, such as one raised when other rows still reference this
            // unit, is replaced by a BadRequestException, and the original exception is not kept.
            try
            {
                await _context.SaveChangesAsync();
            }
            catch
            {
                throw new BadRequestException("اطلاعات این مورد در برنامه استفاده و قابل حذف نمی باشد");
            }
        }

        public async Task ToggleAsync(int id)
        {
            var centerId = _centerService.GetCenterId();
            var entity = await _context.ServiceDetailUnits.FilterCenter(centerId).FirstOrDefaultAsync(x => x.Id == id);
            if (entity == null)
            {
                throw new BadRequestException("اطلاعات واحد خدمت یافت نشد");
            }

            // Flips the soft-delete flag, so calling this twice restores the unit; the row itself
            // is never removed here.
            entity.IsDelete = !entity.IsDelete;
            await _context.SaveChangesAsync();
        }
    }
}
