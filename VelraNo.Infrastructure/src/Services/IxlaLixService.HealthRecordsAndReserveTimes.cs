/*
 * Serves patient health records (allergies, vital signs, diseases) as paged lists, and handles
 * department lookup, doctor shift times, booking checks, booking, payment flags and cleanup of
 * unpaid bookings for callers who identify a center by secret key and people by national code.
 * Most booking calls resolve the center through GetCenter, turn national codes into doctor or
 * patient ids, map the request with AutoMapper, and pass both to the reserve time service.
 * Health-record queries are untracked EF Core queries narrowed by optional office and clinic
 * filters, then paged. Bookings flagged by this flow can be marked paid later; unpaid ones older
 * than ten minutes are deleted by the cleaner.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Allergies;
using VelraNo.Application.DTOs.Responses.Disease;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.DTOs.Responses.VitalSign;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using Microsoft.Extensions.Configuration;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class IxlaLixService : IIxlaLixService, IScopedDependency
{
    public Task<PagedList<GetPatientAllergiesResponse>> GetPatientAllergiesAsync(
        GetPatientAllergiesParams request)
    {
        // Split query so each included navigation loads in its own SQL statement instead of one
        // wide join; the office and clinic filters added below still compose into it.
        var patientDataList = _context.PatientAllergies
            .AsNoTracking()
            .Include(x => x.AllergiesGroup)
            .Include(x => x.AllergiesSign)
            .Include(x => x.Reception).ThenInclude(x => x.Office)
            .Include(x => x.Reception).ThenInclude(x => x.Clinic)
            .Where(x => x.PatientId == request.PatientId)
            .AsSplitQuery();

        // A null or zero office id means no office filter; otherwise only allergies whose
        // reception belongs to that office remain, and a clinic filter below narrows further.
        if(request.OfficeId != null && request.OfficeId != 0)
            patientDataList = patientDataList.Where(x => x.Reception.OfficeId == request.OfficeId);

        if(request.ClinicId != null && request.ClinicId != 0)
            patientDataList = patientDataList.Where(x => x.Reception.ClinicId == request.ClinicId);

        // Paging and mapping to the response type happen in ToPagedList with the requested page
        // number and size.
        return patientDataList.ToPagedList<PatientAllergy, GetPatientAllergiesResponse>(_mapper, request.PageNumber, request.PageSize);
    }
    
    public Task<PagedList<VitalSignForResponse>> GetVitalSignsAsync(
        GetVitalSignsParams request)
    {
        // Ordered newest first by VitalSignDate, so the first page holds the most recent readings.
        var vitalSignList = _context.VitalSigns.AsNoTracking()
            .Include(x => x.Doctor).ThenInclude(x => x.User)
            .Where(x => x.PatientId == request.PatientId)
            .AsSplitQuery()
            .OrderByDescending(x => x.VitalSignDate)
            .AsNoTracking();

        return vitalSignList.ToPagedList<VitalSign, VitalSignForResponse>(_mapper, request.PageNumber, request.PageSize);
    }

    public Task<PagedList<PatientDiseaseForResponse>> GetPatientDiseaseAsync(
        GetPatientDiseaseParams request)
    {
        // Same shape as the allergy query: disease rows with their parent disease and reception
        // office and clinic, filtered by patient and then by the optional office and clinic ids.
        var patientDataList = _context.PatientDiseases
            .AsNoTracking()
            .Include(x => x.Diseases)
            .Include(x => x.Diseases).ThenInclude(x => x.Parent)
            .Include(x => x.Reception).ThenInclude(x => x.Office)
            .Include(x => x.Reception).ThenInclude(x => x.Clinic)
            .Where(x => x.PatientId == request.PatientId)
            .AsSplitQuery();

        if (request.OfficeId != null && request.OfficeId != 0)
            patientDataList = patientDataList.Where(x => x.Reception.OfficeId == request.OfficeId);

        if (request.ClinicId != null && request.ClinicId != 0)
            patientDataList = patientDataList.Where(x => x.Reception.ClinicId == request.ClinicId);

        return patientDataList.ToPagedList<PatientDisease, PatientDiseaseForResponse>(_mapper, request.PageNumber, request.PageSize);
    }

    public async Task<IEnumerable<GetDepartmentResponse>> GetDepartmentAsync( 
        IxlaLixGetDepartmentsParams request)
    {
        // GetCenter ends in FirstAsync, so an unknown secret key throws InvalidOperationException
        // here instead of yielding null.
        var centerInfo  = await GetCenter(request.SecretKey);

        var results = _context.Departments
           .Where(x=> x.OfficeId== centerInfo.OfficeId && x.ClinicId == centerInfo.ClinicId );
        
        // A null or empty name skips the filter; otherwise Contains becomes a substring match on
        // Title in SQL.
        if (!string.IsNullOrEmpty(request.Name))
        {
           results = results.Where(x=>x.Title.Contains(request.Name));
        }
        
        

        return _mapper.Map<IEnumerable<GetDepartmentResponse>>( await results.AsNoTracking().ToListAsync());
    }
    
    public async Task<List<GetFreeTimesForReserveTimeDto>> GetDoctorShiftTimesAsync(IxlaLixGetCenterFreeTimesParams request, bool throwIfNotFound = true)
    {
        // Id is an int, so FirstOrDefaultAsync yields 0 when no doctor has this national code, and
        // that 0 is passed on unchanged.
        var doctorId = await _context.Doctors.Where(x => x.User.NationalCode == request.NationalCode)
            .Select(x => x.Id)
            .FirstOrDefaultAsync();

        var  centerInfo = await GetCenter(request.SecretKey);
        

        // The mapped dto has no doctor id, since the request carries a national code, so DoctorId
        // is set after mapping.
        var dto = _mapper.Map<GetCenterFreeTimesParams>(request);
        dto.DoctorId = doctorId;
        
        var centerReserves = await _reserveTimeService.GetDoctorShiftTimesAsync(dto,centerInfo);
        return centerReserves;
    }

    public async Task<List<DateTime>> GetDoctorShiftDatesAsync(IxlaLixGetCenterFreeTimesParams request, bool throwIfNotFound = true)
    {
        var doctorId = await _context.Doctors.Where(x => x.User.NationalCode == request.NationalCode)
            .Select(x => x.Id)
            .FirstOrDefaultAsync();

        var  centerInfo = await GetCenter(request.SecretKey);

        var dto = _mapper.Map<GetCenterFreeTimesParams>(request);
        dto.DoctorId = doctorId;
        
        var centerReserves = await _reserveTimeService.GetDoctorShiftTimesAsync(dto,centerInfo);


        // Only the Date of each free-time entry is kept, in the order returned, without removing
        // repeated dates.
        return centerReserves.Select(x => x.Date).ToList();
    }

    /// <summary>
    /// Projects only the fields BaseCenterDto needs, taking office and clinic ids from the center's
    /// RecentlyAdded navigation; if several centers share a key, whichever row the database returns
    /// first wins.
    /// </summary>
    private async Task<BaseCenterDto> GetCenter(string SecretKey)
    {
        return  await _context.Centers.Where(x => SecretKey == x.AccountingSecretKey)
            .Select(x => new BaseCenterDto()
            {
                OfficeId = x.RecentlyAdded.OfficeId,
                ClinicId = x.RecentlyAdded.ClinicId,
                Title = x.Title
                ,Address = x.Address
                ,Phone = x.Phone
            })
            .FirstAsync();
    }
    
    /// <summary>
    /// Checks a booking without saving it: loads the doctor's reserve times for the requested
    /// department and date, then lets the reserve time service validate the new booking against
    /// them.
    /// </summary>
    public async Task ValidationReserveTimeV2Async(IxlaLixReserveTimeDto reserveTimeDto)
    {
        var centerInfo = await GetCenter(reserveTimeDto.SecretKey);
        
        var request = _mapper.Map<ReserveTimeDto>(reserveTimeDto);
        var doctorId = await _context.Doctors.Where(x => x.User.NationalCode == reserveTimeDto.DoctorNationalCode)
            .Select(x => x.Id)
            .FirstOrDefaultAsync();
        request.DoctorId = doctorId;

        var requestReserveTime = new GetDoctorReserveTimeParamsV2
        {
            DepartmentId = request.DepartmentId,
            DoctorId = doctorId,
            InputDate = request.RequestDate,
        };
        
        var doctorReserveTimes = await _reserveTimeService.GetDoctorReserveTimeV2Async(requestReserveTime, centerInfo);
        // Flattens the per-day reserve times into one list, the form ValidateAddReserveTimeAsync
        // takes.
        List<CreateDoctorQueueResponse> centerReserveResult = doctorReserveTimes.Days.SelectMany(x => x.ReserveTimes).ToList();
        await _reserveTimeService.ValidateAddReserveTimeAsync(request, centerReserveResult,true,centerInfo);
    }
    /// <summary>
    /// Doctor and patient national codes that match nobody become id 0 before the booking is handed
    /// to the reserve time service; createdByIxlaLix is forwarded unchanged.
    /// </summary>
    public async Task<List<int>> ReserveTimeV2Async(IxlaLixReserveTimeDto reserveTimeDto,bool createdByIxlaLix = false)
    {
        var doctorId = await _context.Doctors
            .Where(x => x.User.NationalCode == reserveTimeDto.DoctorNationalCode)
            .Select(x => x.Id)
            .FirstOrDefaultAsync();

        var patientId = await _context.Patients.Where(x => x.User.NationalCode == reserveTimeDto.PatientNationalCode)
            .Select(x => x.Id)
            .FirstOrDefaultAsync();
        
        var  centerInfo = await GetCenter(reserveTimeDto.SecretKey);

        var dto = _mapper.Map<ReserveTimeDto>(reserveTimeDto);
        dto.DoctorId = doctorId;
        dto.PatientId = patientId;
        
        var centerReserves = await _reserveTimeService.ReserveTimeV2Async(dto,centerInfo,createdByIxlaLix);
        return centerReserves;
    }

    public async Task<List<string>> GetCentersByDoctor( string NationalCode)
    {
        // Yields one key per department link of the doctor: the clinic's AccountingSecretKey, else
        // the office's, else an empty string; departments sharing a center repeat the same key.
        var centers = _context.Doctors.Include(x => x.DoctorDepartments).ThenInclude(x => x.Department)
            .Where(x => x.User.NationalCode == NationalCode)
            .SelectMany(x => x.DoctorDepartments)
            .Select(x => x.Department.Clinic.AccountingSecretKey ?? x.Department.Office.AccountingSecretKey??string.Empty);
        
        
        // The query runs synchronously through ToList even though the method is async.
        return centers.ToList();
    }

    /// <summary>
    /// An unknown reserve time id is ignored silently; otherwise only PaidByIxlaLix changes and is
    /// saved at once.
    /// </summary>
    public async Task UpdatePaidByIxlaLixReserveTimeV2Async(IxlaLixUpdateReserveTimeDto request)
    {
        var ixlaLixReserveTime = await _context.DoctorReserveTimes.FirstOrDefaultAsync(x => x.Id == request.ReserveTimeId);
        if (ixlaLixReserveTime != null)
        {
            ixlaLixReserveTime.PaidByIxlaLix = request.IsPaid;
            await _context.SaveChangesAsync();
        }
    }
    
    /// <summary>
    /// Removes bookings flagged CreatedByIxlaLix and still unpaid once older than ten minutes; for
    /// example, one created at 10:00 is removed by a run at 10:11 but kept by a run at 10:09. The
    /// cutoff uses UtcNow, so CreateDate must be stored in UTC for the window to hold.
    /// </summary>
    public async Task ExpiredAppointmentCleanerAsync()
    {
        var expiredReservations = await _context.DoctorReserveTimes
            .Where(x =>
                x.CreatedByIxlaLix == true &&
                x.CreateDate < DateTime.UtcNow.AddMinutes(-10) &&
                x.PaidByIxlaLix == false
            )
            .ToListAsync();
        
        if (expiredReservations != null)
        {
            _context.RemoveRange(expiredReservations);
            await _context.SaveChangesAsync();
        }
    }
}
