/*
 * Adds, updates, lists and deletes dental status records for the center returned by
 * CenterService.GetCenterId, and lists the DentalStatusType values for selection. Each method that
 * reads or writes a record first gets that center id; update and delete look the record up through
 * FilterCenter with it and throw BadRequestException when nothing matches. AutoMapper turns
 * request DTOs into entities and entities into response DTOs, and each write ends with a single
 * SaveChangesAsync on the injected context.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DentalStatus;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.DentalStatus;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public class DentalStatusService : IDentalStatusService, IScopedDependency
    {
        private ApplicationDbContext _Context;
        private readonly ICenterService CenterService;
        private readonly IMapper _Mapper;

        public DentalStatusService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
        {
            _Context = context;
            CenterService = centerService;
            _Mapper = mapper;
        }

        /// <summary>
        /// Maps the DTO to a new entity and stamps it with the current center before adding and
        /// saving it. The tracked instance that was saved is the one returned.
        /// </summary>
        public async Task<DentalStatus> AdAsync(AddDentalStatusDto addDentalStatusDto)
        {
            Ensure.ArgumentNotNull(addDentalStatusDto, nameof(addDentalStatusDto));

            var center = CenterService.GetCenterId();
            var data = _Mapper.Map<DentalStatus>(addDentalStatusDto);
            data.SetCenter(center);
            _Context.DentalStatus.Add(data);
            await _Context.SaveChangesAsync();

            return data;
        }

        public async Task UpdateAsync(UpdateDentalStatusDto updateDentalStatusDto)
        {
            Ensure.ArgumentNotNull(updateDentalStatusDto, nameof(updateDentalStatusDto));
            var center = CenterService.GetCenterId();
            // The lookup is narrowed by FilterCenter. An id that exists only under another center
            // gives null and the exception below, just as a missing id does.
            var data = await _Context.DentalStatus.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == updateDentalStatusDto.Id);
            if (data == null)
            {
                throw new BadRequestException($"اطلاعات درخواستی یافت نشد");
            }
            // Mapping onto the loaded entity copies the DTO values into the tracked instance. The
            // change tracker then sees them, so SaveChangesAsync writes them without an explicit
            // Update call.
            _Mapper.Map(updateDentalStatusDto, data);
            // SetCenter runs after the mapping, so the saved record carries the current center
            // whatever the mapping wrote.
            data.SetCenter(center);
            await _Context.SaveChangesAsync();
        }


        public async Task<IEnumerable<DentalStatusResponse>> GetAsync(GetDentalStatusParams getDentalStatusParams)
        {
            Ensure.ArgumentNotNull(getDentalStatusParams, nameof(getDentalStatusParams));

            var center = CenterService.GetCenterId();
            // Patient and its User are loaded with each record, which makes them available to the
            // response mapping.
            var query = _Context
                .DentalStatus
                .FilterCenter(center)
                .Include(x => x.Patient)
                .ThenInclude(x => x.User)
                .AsQueryable();

            // Each filter below is added only when its parameter is non-null, and the filters
            // combine with AND. With every parameter null, all records passed by FilterCenter are
            // returned.
            if (getDentalStatusParams.From != null)
            {
                // Only the date parts are compared, and both bounds are inclusive. With From and
                // UpTo on the same day, a record created at 23:59 that day still matches.
                query = query.Where(x => x.CreateDate.Date >= getDentalStatusParams.From.Value.Date);
            }

            if (getDentalStatusParams.UpTo != null)
            {
                query = query.Where(x => x.CreateDate.Date <= getDentalStatusParams.UpTo.Value.Date);
            }

            if (getDentalStatusParams.ReceptionId != null)
            {
                query = query.Where(x => x.ReceptionId == getDentalStatusParams.ReceptionId);
            }

            if (getDentalStatusParams.PatientId != null)
            {
                query = query.Where(x => x.PatientId == getDentalStatusParams.PatientId);
            }

            if (getDentalStatusParams.Status != null)
            {
                query = query.Where(x => x.Status == getDentalStatusParams.Status);
            }

            if (getDentalStatusParams.Location != null)
            {
                query = query.Where(x => x.Location == getDentalStatusParams.Location);
            }

            if (getDentalStatusParams.ToothType != null)
            {
                query = query.Where(x => x.ToothType == getDentalStatusParams.ToothType);
            }

            if (getDentalStatusParams.FirstVisit != null)
            {
                query = query.Where(x => x.FirstVisit == getDentalStatusParams.FirstVisit);
            }

            // The query runs once here, with all the chosen filters applied together.
            var data = await query.ToListAsync();

            return _Mapper.Map<IEnumerable<DentalStatusResponse>>(data);
        }

        public async Task DeleteAsync(int id)
        {
            var center = CenterService.GetCenterId();
            // Uses the same center-scoped lookup as UpdateAsync, so a record under another center
            // cannot be removed and raises the not-found exception instead.
            var data = await _Context.DentalStatus.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == id);
            if (data == null)
            {
                throw new BadRequestException($"اطلاعات درخواستی یافت نشد");
            }

            _Context.DentalStatus.Remove(data);
            await _Context.SaveChangesAsync();
        }
        public IEnumerable<SelectListResponseDto> GetStatuses()
        {
            // Each DentalStatusType member becomes one item whose Id is its integer value and
            // whose Title is its display name, in the order Enum.GetValues returns them.
            var data = Enum.GetValues(typeof(DentalStatusType)).Cast<int>()
                .Select(p => new SelectListResponseDto
                {
                    Id = p,
                    Title = ((DentalStatusType)p).GetDisplayName()
                }).ToList();

            return data;
        }
    }
}
