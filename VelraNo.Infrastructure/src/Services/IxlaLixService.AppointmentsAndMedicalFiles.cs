/*
 * Answers partner queries for appointments (doctor reserve times), patients and medical files,
 * each scoped to a clinic or office. The center is resolved either from a secret key or from a
 * center id, into a BaseCenterDto whose ClinicId or OfficeId slot is filled. Patient appointments
 * are read fully into memory, collapsed by group and then paged. Center appointments and medical
 * files are paged in the database and projected by the mapper. Medical files then have their
 * contents fetched from a file store under a center token and matched back by id.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.FileStore;
using VelraNo.Application.ExternalServices.FileStore.DTOs;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.License;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using System.Data;



namespace VelraNo.Infrastructure.Services;

public partial class IxlaLixService : IIxlaLixService, IScopedDependency
{
    /// <summary>
    /// Paging happens only after the whole filtered set is loaded and de-duplicated, so page counts
    /// reflect distinct groups plus ungrouped reservations, not raw rows.
    /// </summary>
    public async Task<PagedList<IxlaLixGetPatientAppointmentResponse>> GetPatientAppointmentsAsync(IxlaLixGetPatientAppointmentParams request)
    {
        IQueryable<DoctorReserveTime> query = _context.DoctorReserveTimes.AsNoTracking().OrderByDescending(x => x.Date)
            .Include(x => x.Clinic)
            .Include(x => x.Office)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Doctor).ThenInclude(x => x.User);
        // With a key, both ids must equal the resolved center's. For example, a clinic key gives
        // ClinicId 5 and OfficeId null, so only rows with clinic 5 whose OfficeId compares equal
        // to that null pass.
        if (!string.IsNullOrEmpty(request.CenterSecretKey))
        {
            var centerInfo = await GetCenterInfoBySecretKey(request.CenterSecretKey);
            query = query.Where(c => c.ClinicId == centerInfo.ClinicId &&
                                     c.OfficeId == centerInfo.OfficeId);
        }

        if (request.DoctorId!=null)
        {
            query = query.Where(r => r.DoctorId == request.DoctorId);
        }

        if (request.From!=null)
        {
            // Only the date parts are compared, so From and UpTo are inclusive whole days whatever
            // time they carry.
            query = query.Where(r => r.Date.Date>=request.From.Value.Date);
        }
        
        if (request.UpTo!=null)
        {
            query = query.Where(r => r.Date.Date<=request.UpTo.Value.Date);
        }
        
        // A PatientId of 0 is treated the same as no patient filter.
        if (request.PatientId != null&&request.PatientId!=0)
        {
            query = query.Where(r => r.PatientId == request.PatientId);
        }
        
        var reserveTimes = await query.ToListAsync();
        
        var result=new List<IxlaLixGetPatientAppointmentResponse>();
        
        foreach (var item in reserveTimes)
        {
            // Rows arrive newest date first, so for each non-empty GroupId the first row seen, the
            // latest-dated one, is kept and later rows of that group are skipped. Ungrouped rows
            // are always kept.
            if (item.GroupId != null && item.GroupId != Guid.Empty &&
                result.Any(x => x.GroupId == item.GroupId))
                continue;

            var res = new IxlaLixGetPatientAppointmentResponse
            {
                AppointmentId = item.Id,
                CenterName = item?.GetCenterName(),
                DoctorFullName = item.Doctor?.GetFullName(),
                Date = DateTimeUtils.ToDateOnly(item.Date),
                Time = item.Time,
                PatientFullName = item.Patient?.GetFullName(),
                IsVisited = item.Reception.HasValue && item.Reception.Value,
                GroupId = item.GroupId,
                IsPaid = item.PaidByIxlaLix,
                CreateDate=item.CreateDate,
            };
            result.Add(res);
        }
        // The list already holds response objects, so the mapper maps the type onto itself while
        // slicing out the requested page.
        return result.ToPagedList<IxlaLixGetPatientAppointmentResponse, IxlaLixGetPatientAppointmentResponse>(_mapper,  request.PageNumber, request.PageSize);
    }

    /// <summary>
    /// Without a secret key, an empty page is returned and nothing is queried. Otherwise filtering,
    /// ordering by date ascending and paging all run in the database.
    /// </summary>
    public async Task<PagedList<IxlaLixGetCenterAppointmentResponse>> GetCenterAppointmentsAsync(IxlaLixGetCenterAppointmentParams request)
    {
        IQueryable<DoctorReserveTime> query = _context.DoctorReserveTimes.AsNoTracking().Include(x=>x.Clinic)
            .Include(x=>x.Office).Include(x=>x.Doctor.User).Include(x=>x.Patient.User);

        if (!string.IsNullOrWhiteSpace(request.CenterSecretKey))
        {
            var centerInfo = await GetCenterInfoBySecretKey(request.CenterSecretKey);
            query = query.Where(x => x.ClinicId == centerInfo.ClinicId&&x.OfficeId==centerInfo.OfficeId);
        }
        else
        {
            return new PagedList<IxlaLixGetCenterAppointmentResponse>();
        }
        if (!string.IsNullOrWhiteSpace(request.NationalCodeDoctor))
        {
            query = query.Where(x=>x.Doctor.User.NationalCode==request.NationalCodeDoctor);
        }
        if (!string.IsNullOrWhiteSpace(request.NationalCodePatient))
        {
            query = query.Where(x=>x.Patient.User.NationalCode==request.NationalCodePatient);
        }
        if (request.From.HasValue)
        {
            // From starts at midnight and UpTo ends at TimeOnly.MaxValue, so a request for a
            // single day covers every time on that day.
            var fromDate = request.From.Value.ToDateTime(TimeOnly.MinValue);
            query = query.Where(x=>x.Date>=fromDate);
        }

        if (request.UpTo.HasValue)
        {
            var toDate = request.UpTo.Value.ToDateTime(TimeOnly.MaxValue);
            query = query.Where(x=>x.Date<=toDate);
        }

        return await query.OrderBy(x=>x.Date).ToPagedList<DoctorReserveTime, IxlaLixGetCenterAppointmentResponse>(_mapper,request.PageNumber,request.PageSize);
    }

    /// <summary>
    /// Returns null when no patient has the given id.
    /// </summary>
    public async Task<IxlaLixGetPatientByIdResponse> GetPatientByIdAsync(int patientId)
    {
        var result = await _context.Patients.Select(x => new IxlaLixGetPatientByIdResponse
        {
            NationalCode = x.User.NationalCode,
            FirstName = x.User.FirstName,
            LastName = x.User.LastName,
            PatientId = x.Id,
            PhoneNumber = x.User.Mobile,
            Email = x.User.Email,
        }).FirstOrDefaultAsync(x => x.PatientId == patientId);
        return result;
    }

    public async Task<PagedList<GetPatientMedicalFileResponse>> GetPatientMedicalFilesAsync(GetPatientMedicalFileParams request)
    {
        // Galleries are first narrowed to the patient with this national code, then to the
        // resolved center before paging.
        var patientQuery = _context.Galleries.Where(x => x.Patient.User.NationalCode == request.PatientNationalCode);
        
        var centerInfo = await GetCenterInfo(request.CenterId);
        var result = await patientQuery.FilterCenter(centerInfo).ToPagedList<Gallery, GetPatientMedicalFileResponse>(_mapper,  request.PageNumber, request.PageSize);

        // The token is built from the same center info used for filtering, so the file store
        // request is made on behalf of that center.
        var centerToken = _jwtService.CreateCenterToken(centerInfo);
        
        // Only the ids on the current page are requested. Page and PageSize fall back to 1 and 50
        // when absent.
        var files = await _fileStoreService.GetAsync(new FileStoreGetMedicalFilesModel.Request
        {
            Page = request.PageNumber ?? 1,
            PageSize = request.PageSize ?? 50,
            Ids = result.List.Select(x=>x.Id).ToArray(),
            Token = centerToken.Token
        });
        
        foreach (var item in result.List)
        {
            // An item with no matching file store entry gets an empty File instead of null.
            item.File = files.List.Find(x => x.Id == item.Id)?.File ?? string.Empty;
        }
        
        return result;
    }

    /// <summary>
    /// Normalizes the id and uses its form to choose the clinic or office table. When no row
    /// matches, the chosen slot is null. Any exception, including one from normalization, becomes a
    /// BadRequestException with a fixed message.
    /// </summary>
    private async Task<BaseCenterDto> GetCenterInfo(string centerId)
    {
        try
        {
            BaseCenterDto result;
            result = null;
            var normalizedCenterId = centerId.ToCenterId();
        
            if (centerId.IsClinicId())
            {
                result = new BaseCenterDto(await _context.Clinics.Where(x=>x.UniqeId== normalizedCenterId).Select(x=>(int?)x.Id).FirstOrDefaultAsync(), null);
            }
            else
            {
                var officeId = await _context.Offices.Where(x=>x.UniqeId==normalizedCenterId).Select(x=>(int?)x.Id).FirstOrDefaultAsync();
                result = new BaseCenterDto(null,officeId);
            }

            // CenterId holds the normalized form, not the raw input.
            result.CenterId = normalizedCenterId.ToString();
            return result;
        }
        catch
        {
            throw new BadRequestException("اطلاعات ورودی به درستی تنظیم نشده است");
        }
    }
    
    /// <summary>
    /// Clinics are searched first, so a key present on both a clinic and an office resolves to the
    /// clinic. When neither matches, both ids are null.
    /// </summary>
    private async Task<BaseCenterDto> GetCenterInfoBySecretKey(string secretKey)
    {
        try
        {
            BaseCenterDto result = null;
            var clinicId=await _context.Clinics
                .Where(x => x.AccountingSecretKey == secretKey).Select(x => (int?)x.Id)
                .FirstOrDefaultAsync();
            if(clinicId != null)
            {
                result = new BaseCenterDto(clinicId,  null);
            }
            else
            {
                var officeId=await _context.Offices
                    .Where(x => x.AccountingSecretKey == secretKey).Select(x => (int?)x.Id)
                    .FirstOrDefaultAsync();
                
                result = new BaseCenterDto(null,  officeId);
            }

            return result;
        }
        catch
        {
            throw new BadRequestException("اطلاعات ورودی به درستی تنظیم نشده است");
        }
    }

    public async Task<int> GetPatientId(string NationalCode)
    {
        // Returns 0, the default int, when no patient has the national code.
        return await _context.Patients.Where(a => a.User.NationalCode == NationalCode).Select(a => a.Id).FirstOrDefaultAsync();
    }

    public async Task<Guid?> GetCenterId(string AccountingSecretKey)
    {
        var ClinicCenterId = await _context.Clinics.Where(a => a.AccountingSecretKey == AccountingSecretKey).Select(a => a.UniqeId).FirstOrDefaultAsync();
        var OfficeCenterId = await _context.Offices.Where(a => a.AccountingSecretKey == AccountingSecretKey).Select(a => a.UniqeId).FirstOrDefaultAsync();
        // FirstOrDefaultAsync yields Guid.Empty when a table has no match. So the clinic's id is
        // used whenever it is not Guid.Empty, otherwise the office's. The result is null when both
        // are Guid.Empty.
        Guid? CenterId=(Guid.Empty != ClinicCenterId) ? ClinicCenterId : (Guid.Empty == OfficeCenterId) ? null : OfficeCenterId;
        return CenterId;
    }
}
