/*
 * Manages the current center's external doctors: creation, editing, lookup, paged search, flag
 * toggling, deletion and a select list. Every method reads the center id from ICenterService and
 * narrows ExternalDoctors with FilterCenter before touching rows. CreateAsync and UpdateAsync
 * share ValidateAsync, which checks the expertise, province and city ids against their tables.
 * After AutoMapper copies the other fields, both methods set the signature from the decoded base64
 * string. CreateAsync fills a missing CustomId from GetNewCustomtIdAsync.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ExternalDoctor;
using VelraNo.Application.DTOs.Responses.ExternalDoctor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public class ExternalDoctorService : IExternalDoctorService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;
        private readonly ICenterService _centerService;
        public ExternalDoctorService(ApplicationDbContext context,
            IMapper mapper, ICenterService centerService)
        {
            _context = context;
            _mapper = mapper;
            _centerService = centerService;
        }
        public async Task<ExternalDoctor> CreateAsync(CreateExternalDoctorDto request)
        {
            ArgumentNullException.ThrowIfNull(request);
            await ValidateAsync(request);
            var centerInfo = _centerService.GetCenterId();

            // A caller-supplied CustomId is kept as is. Only a missing one is generated, and it is
            // written back into the request so the mapper copies it onto the entity.
            if (!request.CustomId.HasValue)
            {
                request.CustomId = await GetNewCustomtIdAsync();
            }
            var data = _mapper.Map<ExternalDoctor>(request);
            data.SetCenter(centerInfo);
            // Signature is assigned explicitly from the decoded base64 string after mapping, so
            // this value is the one saved.
            data.Signature = request.Signature.GetBytesFromBase64();
            _context.ExternalDoctors.Add(data);
            await _context.SaveChangesAsync();
            return data;
        }

        public async Task UpdateAsync(UpdateExternalDoctorDto request)
        {
            ArgumentNullException.ThrowIfNull(request);
            // UpdateExternalDoctorDto is accepted by the validator typed for
            // CreateExternalDoctorDto, so it derives from it and gets the same id checks.
            await ValidateAsync(request);
            var centerInfo = _centerService.GetCenterId();
            var data = await _context.ExternalDoctors.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == request.Id);

            if (data == null)
            {
                throw new BadRequestException("اطلاعات پزشک یافت نشد");
            }

            // Map(request, data) copies the request fields onto the tracked entity, so
            // SaveChangesAsync persists them without an explicit Update call.
            _mapper.Map(request, data);
            data.Signature = request.Signature.GetBytesFromBase64();
            await _context.SaveChangesAsync();
        }

        public async Task<GetExternalDoctorByIdResponse> GetByIdAsync(int id)
        {
            var centerInfo = _centerService.GetCenterId();
            var data = await _context.ExternalDoctors.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);

            if (data == null)
            {
                throw new BadRequestException("اطلاعات پزشک یافت نشد");
            }

            var result = _mapper.Map<GetExternalDoctorByIdResponse>(data);

            return result;
        }

        public async Task<PagedList<GetExternalDoctorListResponse>> GetAsync(GetExternalDoctorListParams request)
        {
            var centerInfo = _centerService.GetCenterId();

            var query = _context.ExternalDoctors.FilterCenter(centerInfo);

            // Name matches as a substring of the first or last name, and an empty or
            // whitespace-only name skips the filter. Doctors with IsDelete set are not excluded
            // here, unlike in the select list.
            if (!string.IsNullOrWhiteSpace(request.Name))
            {
                query = query
                    .Where(x => x.FirstName.Contains(request.Name) || x.LastName.Contains(request.Name));
            }
            // Rows are projected to the response type through the mapper configuration and paged
            // by PageNumber and PageSize.
            return await query.ToPagedList<ExternalDoctor, GetExternalDoctorListResponse>(_mapper.ConfigurationProvider, request.PageNumber, request.PageSize);

        }

        public async Task DeleteAsync(int id)
        {
            var centerInfo = _centerService.GetCenterId();
            // Include loads Receptions so that the Any check below sees the doctor's receptions.
            var data = await _context.ExternalDoctors
                .Include(x => x.Receptions)
                .FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Id == id);

            if (data == null)
            {
                throw new BadRequestException("اطلاعات پزشک یافت نشد");
            }

            // A doctor referenced by any reception cannot be removed. ToggleAsync only flips the
            // IsDelete flag and keeps the row.
            if (data.Receptions.Any())
            {
                throw new BadRequestException("اطلاعات این پزشک در پذیرش ها استفاده شده و قابل حذف نمی باشد");
            }

            _context.ExternalDoctors.Remove(data);
            await _context.SaveChangesAsync();
        }

        public async Task ToggleAsync(int id)
        {
            var centerInfo = _centerService.GetCenterId();
            var data = await _context.ExternalDoctors.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);

            if (data == null)
            {
                throw new BadRequestException("اطلاعات پزشک یافت نشد");
            }

            // IsDelete is a reversible flag: two calls restore the original state, and the row
            // stays in the table.
            data.IsDelete = !data.IsDelete;
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name)
        {
            var centerInfo = _centerService.GetCenterId();
            // Only doctors whose IsDelete flag is false are offered for selection.
            var query = _context.ExternalDoctors.FilterCenter(centerInfo).Where(x => !x.IsDelete);

            if (!string.IsNullOrWhiteSpace(name))
            {
                query = query
                    .Where(x => x.FirstName.Contains(name) || x.LastName.Contains(name) || x.MedicalCode.Contains(name));
            }

            // Title joins the first name, a space, the last name, a hyphen and the medical code.
            // For example, first name A, last name B and code 12 give "A B-12".
            return await query.Select(x => new SelectListItemDto()
            {
                Id = x.Id,
                Title = x.FirstName + " " + x.LastName + "-" + x.MedicalCode
            }).ToListAsync();
        }
        private async Task ValidateAsync(CreateExternalDoctorDto request)
        {
            // AllAsync is true when no expertise row has this id, or when the table is empty, so
            // the exception means the id matches nothing.
            var checkExpertise = await _context.Expertise.AllAsync(x => x.Id != request.ExpertiseId);
            if (checkExpertise)
            {
                throw new BadRequestException("کد تخصص صحیح نمی باشد");
            }
            // Province and city are optional: each one is checked only when both the address and
            // its id are present.
            if (request?.Address?.ProvinceId != null)
            {
                var checkProvince = await _context.IranProvince.AllAsync(x => x.Id != request.Address.ProvinceId);
                if (checkProvince)
                {
                    throw new BadRequestException("کد استان صحیح نمی باشد");
                }
            }
            if (request?.Address?.CityId != null)
            {
                var checkCity = await _context.IranCities.AllAsync(x => x.Id != request.Address.CityId);
                if (checkCity)
                {
                    throw new BadRequestException("کد شهر صحیح نمی باشد");
                }
            }
        }

        public async Task<int> GetNewCustomtIdAsync()
        {
            var centerInfo = _centerService.GetCenterId();
            // The doctor with the highest CustomId in this center decides the next value. If that
            // value is 7, the result is 8. When the center has no doctors, or the top CustomId is
            // null, the result is 1.
            var lastId = await _context.ExternalDoctors.FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .FirstOrDefaultAsync();
            return lastId?.CustomId == null ? 1 : lastId.CustomId + 1;
        }
    }
}
