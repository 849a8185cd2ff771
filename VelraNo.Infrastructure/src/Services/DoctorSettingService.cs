/*
 * Reads and writes one doctor's settings record, together with its vital-sign settings, through
 * the database context and AutoMapper. The update path checks that the doctor exists, then maps
 * the request onto either a new record it adds or the record it finds, and saves. When no record
 * exists, the read path builds a default request and runs the update path to create one, so a
 * first read also writes to the database.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSetting;
using VelraNo.Application.DTOs.Responses.DoctorSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services
{
    public class DoctorSettingService : IDoctorSettingService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;

        public DoctorSettingService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        public async Task UpdateDoctorSettingAsync(UpdateDoctorSettingDto updateDoctorSettingDto)
        {
            // An unknown doctor id throws before any setting is read, so a read for such an id
            // also throws from its create step.
            if (!await _context.Doctors.AnyAsync(x=>x.Id==updateDoctorSettingDto.DoctorId))
            {
                throw new BadRequestException("اطلاعات پزشک یافت نشد");
            }
            // Include loads the vital-sign settings so the mapper works on the tracked related
            // entity as well.
            var doctorSetting = await _context.DoctorSettings.Include(x => x.DoctorVitalSign).FirstOrDefaultAsync(x => x.DoctorId == updateDoctorSettingDto.DoctorId);
            if (doctorSetting == null)
            {
                doctorSetting = new DoctorSetting();
                _mapper.Map(updateDoctorSettingDto, doctorSetting);
                _context.DoctorSettings.Add(doctorSetting);
            }
            else
            {
                _mapper.Map(updateDoctorSettingDto, doctorSetting);
            }
            // One save covers both branches, because the found record is tracked and the new one
            // was added.
            await _context.SaveChangesAsync();
        }

        public async Task<DoctorSettingForResponse> GetDoctorSettingAsync(int doctorId)
        {
            var doctorSetting = await _context.DoctorSettings.Include(x => x.DoctorVitalSign).FirstOrDefaultAsync(x => x.DoctorId == doctorId);
            if (doctorSetting == null)
            {
                var updateDoctorSettingDto = new UpdateDoctorSettingDto()
                {
                    DoctorId = doctorId,
                    ElectronicPrescribe = true,
                    DoctorVitalSign = new DoctorVitalSignSettingForResponse()
                };
                await UpdateDoctorSettingAsync(updateDoctorSettingDto);
                // Reloads the record just created so the response reflects what was stored.
                doctorSetting = await _context.DoctorSettings.Include(x => x.DoctorVitalSign).FirstOrDefaultAsync(x => x.DoctorId == doctorId);
            }

            // The fallback yields a response from an empty entity if the reload finds nothing.
            return _mapper.Map<DoctorSettingForResponse>(doctorSetting ?? new DoctorSetting());
        }
    }
}
