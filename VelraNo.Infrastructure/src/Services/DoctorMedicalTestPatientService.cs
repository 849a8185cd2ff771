/*
 * Creates, updates, reads, pages and deletes doctor test records for patients, each holding a list
 * of test items, always within the center returned by ICenterService.GetCenterId. Every lookup
 * first filters DoctorMedicalTestPatients by that center, so a record of another center behaves as
 * if it did not exist. AutoMapper turns request DTOs into entities and entities into response
 * DTOs. Each write ends with a single SaveChangesAsync on the injected ApplicationDbContext, so
 * all changes of one call are saved together.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using AutoMapper;

namespace VelraNo.Infrastructure.Services
{
    public class DoctorMedicalTestPatientService : IDoctorMedicalTestPatientService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly ICenterService _centerService;
        private readonly IMapper _mapper;

        public DoctorMedicalTestPatientService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
        {
            _context = context;
            _centerService = centerService;
            _mapper = mapper;
        }

        public async Task CreateAsync(AddDoctorMedicalTestPatientRequestDto medicalTestDto)
        {
            Ensure.ArgumentNotNull(medicalTestDto, nameof(medicalTestDto));

            var center = _centerService.GetCenterId();

            var doctorTest = _mapper.Map<DoctorMedicalTestPatient>(medicalTestDto);
            // The center is applied after mapping, so the stored center is the one from
            // ICenterService rather than anything the mapped DTO carried.
            doctorTest.SetCenter(center);

            // The entity and any child objects it references are tracked as added here, and
            // nothing reaches the database until the save below.
            await _context.DoctorMedicalTestPatients.AddRangeAsync(doctorTest);
            await _context.SaveChangesAsync();
        }

        public async Task UpdateAsync(UpdateDoctorMedicalTestPatientRequestDto dto)
        {
            var center = _centerService.GetCenterId();

            // Items must be loaded with the header; otherwise the delete and update steps below
            // would see an empty list and treat every DTO item as new.
            var doctorMedicalTestPatient = await _context.DoctorMedicalTestPatients
                                                        .FilterCenter(center)
                                                        .Include(x => x.Items)
                                                        .FirstOrDefaultAsync(x => x.Id == dto.Id);

            if (doctorMedicalTestPatient == null)
                throw new Exception("Not found");

            // Only the doctor, the patient and the items are changed; the center set at creation
            // is kept.
            doctorMedicalTestPatient.DoctorId = dto.DoctorId;
            doctorMedicalTestPatient.PatientId = dto.PatientId;

            // حذف آیتم‌هایی که در DTO نیستند
            var itemsToDelete = doctorMedicalTestPatient.Items
                .Where(x => !dto.Items.Any(d => d.Id == x.Id))
                .ToList();
            // Example: stored items 1, 2 and 3 with DTO items 2 and 0 removes 1 and 3, updates 2
            // and adds one new item. The list is copied with ToList before this loop, so removals
            // do not disturb the enumeration.
            foreach (var item in itemsToDelete)
                _context.DoctorMedicalTestPatientItem.Remove(item);

            // بروزرسانی یا افزودن آیتم‌های جدید
            foreach (var itemDto in dto.Items)
            {
                var existingItem = doctorMedicalTestPatient.Items
                    .FirstOrDefault(x => x.Id == itemDto.Id);

                // An item Id with no match among this record's stored items, such as 0, is treated
                // as a new item. Adding it through the Items collection lets EF Core set its
                // parent key on save.
                if (existingItem == null)
                {
                    // آیتم جدید → اضافه شود
                    doctorMedicalTestPatient.Items.Add(new DoctorMedicalTestPatientItem
                    {
                        MedicalTestId = itemDto.MedicalTestId,
                        Value = itemDto.Value
                    });
                }
                else
                {
                    // بروزرسانی آیتم موجود
                    existingItem.MedicalTestId = itemDto.MedicalTestId;
                    existingItem.Value = itemDto.Value;
                }
            }

            // One save writes the header changes, deletions, updates and inserts together.
            await _context.SaveChangesAsync();
        }

        public async Task<GetDoctorMedicalTestPatientResponsDto> GetByIdAsync(int id)
        {
            var center = _centerService.GetCenterId();

            // Doctor and patient users and each item's MedicalTest are loaded so the mapper can
            // fill the response from them.
            var records = await _context.DoctorMedicalTestPatients
                                        .FilterCenter(center)
                                        .Include(x => x.Doctor.User)
                                        .Include(x => x.Patient.User)
                                        .Include(x => x.Items).ThenInclude(x => x.MedicalTest)
                                        .FirstOrDefaultAsync(x => x.Id == id);

            if (records == null)
                throw new BadRequestException("اطلاعات آزمایش های پزشک یافت نشد");

            return _mapper.Map<GetDoctorMedicalTestPatientResponsDto>(records);
        }

        public async Task<PagedList<GetDoctorMedicalTestPatientResponsDto>> GetAsync(GetDoctorMedicalTestPatientParams request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var center = _centerService.GetCenterId();

            var expression = _context.DoctorMedicalTestPatients
                                    .FilterCenter(center)
                                    .Include(x => x.Doctor.User)
                                    .Include(x => x.Patient.User)
                                    .Include(x => x.Items).ThenInclude(x => x.MedicalTest)
                                    .AsQueryable();

            // Filters combine with AND; a null DoctorId or a null or empty PatientIds list leaves
            // that filter off, and no filters returns every record of the center.
            if (request.DoctorId.HasValue)
                expression = expression.Where(x => request.DoctorId == x.DoctorId);

            // Contains on the id list is translated by EF Core into an SQL IN condition.
            if (request.PatientIds is { Length: > 0 })
                expression = expression.Where(x => request.PatientIds.Contains(x.PatientId));

            // Paging and mapping to response DTOs happen in ToPagedList, using the page number and
            // size from the request.
            return await expression.ToPagedList<DoctorMedicalTestPatient, GetDoctorMedicalTestPatientResponsDto>(_mapper,
                                                                                     pageNumber: request.PageNumber,
                                                                                     pageSize: request.PageSize);
        }

        public async Task DeleteAsync(int id)
        {
            var center = _centerService.GetCenterId();
            var record = await _context.DoctorMedicalTestPatients
                                        .FilterCenter(center)
                                        .FirstOrDefaultAsync(x => x.Id == id);

            if (record == null)
                throw new BadRequestException("اطلاعات آزمایش های پزشک یافت نشد");

            // Any exception from the delete or the save, such as a foreign-key conflict from rows
            // that still reference this record, is replaced by this BadRequestException, so the
            // original error details are not passed on.
            try
            {
                _context.DoctorMedicalTestPatients.Remove(record);
                await _context.SaveChangesAsync();
            }
            catch
            { throw new BadRequestException("اطلاعات این آزمایش های پزشک در برنامه استفاده شده و قابل حذف نمی باشد"); }
        }
    }
}
