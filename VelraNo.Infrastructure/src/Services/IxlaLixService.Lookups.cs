using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The lookups the other pieces of IxlaLixService read: a center's licence details, the phone and
/// address forms IxlaLix shows, and the doctors, centers, departments, free times and services of
/// the doctors' listing.
/// </summary>
public partial class IxlaLixService
{
    /// <summary>
    /// The contract's patient creation is CreatePatientAsync.
    /// </summary>
    public Task<int> CratePatientAsync(IxlaLixCreatePatientDto request) => CreatePatientAsync(request);

    /// <summary>
    /// The center's licence details (its manager, phones, city and province); throws when no live
    /// center has the id.
    /// </summary>
    private Task<CenterInfo> GetCenterLicensesAsync(Guid centerId) => _context.CenterInfo.FirstAsync(x => x.CenterId == centerId);

    /// <summary>
    /// An area code in the international form: "021" gives "+9821"; none gives an empty text.
    /// </summary>
    private static string ConvertTelephoneNumber(string phoneExt) =>
        string.IsNullOrEmpty(phoneExt) ? string.Empty : "+98" + phoneExt.TrimStart('0');

    private static string ConvertCityToAddress(string province) => $"ایران، استان {province}";

    /// <summary>
    /// The id of the first city of the province with that name, "0" when there is none.
    /// </summary>
    private string calculateCityId(string province) => _context.IranProvince.Where(x => x.Name == province)
        .SelectMany(x => x.Cities).OrderBy(x => x.Id).Select(x => x.Id).FirstOrDefault().ToString();

    /// <summary>
    /// A doctor shown in the online reserve times, as the doctors' listing reads one.
    /// </summary>
    private sealed class FreeDoctor
    {
        public int? CodeMeli { get; set; }
        public string MobileNumber { get; set; }
        public string FullName { get; set; }
        public string Picture { get; set; }
        public string ApplicationsDictionariesCalendarType { get; set; }
        public int? ApplicationsDictionariesCalendarTypeKey { get; set; }
    }

    private sealed record SiteCenter(int Code, string FullName);

    private sealed record SiteDepartment(int Code, string Title);

    /// <summary>
    /// The doctors shown in the online reserve times; their calendars are in person ("p"), keyed by
    /// the doctor's id.
    /// </summary>
    private async Task<List<FreeDoctor>> GetFreeCenterAsync()
    {
        var doctors = await _context.Doctors.Where(x => x.ShowInOnlineReserveTime && !x.IsDelete)
            .Select(x => new { x.Id, x.User.NationalCode, x.User.Mobile, x.User.FirstName, x.User.LastName, x.User.Picture })
            .ToListAsync();
        return doctors.Select(x => new FreeDoctor
        {
            CodeMeli = int.TryParse(x.NationalCode, out var code) ? code : null,
            MobileNumber = x.Mobile,
            FullName = $"{x.FirstName} {x.LastName}",
            Picture = x.Picture is null ? null : Convert.ToBase64String(x.Picture),
            ApplicationsDictionariesCalendarType = "p",
            ApplicationsDictionariesCalendarTypeKey = x.Id
        }).ToList();
    }

    /// <summary>
    /// The clinics where the doctor with this mobile number and national code has a department.
    /// </summary>
    private Task<List<SiteCenter>> GetNotFreeCenterAsync(string mobileNumber, int? codeMeli) => _context.DoctorDepartments
        .Where(x => x.Doctor.User.Mobile == mobileNumber && codeMeli != null && x.Doctor.User.NationalCode == codeMeli.ToString()
                    && x.Department.ClinicId != null)
        .Select(x => new SiteCenter(x.Department.Clinic.Id, x.Department.Clinic.Name))
        .Distinct()
        .ToListAsync();

    private Task<List<SiteDepartment>> GetDepartmentsForSiteCenterAsync(int centerCode) => _context.Departments
        .Where(x => x.ClinicId == centerCode && !x.IsDelete)
        .Select(x => new SiteDepartment(x.Id, x.Title))
        .ToListAsync();

    /// <summary>
    /// The doctor's coming shift ranges that offer services, in the department or, with none, in any.
    /// </summary>
    private Task<List<DateTime>> GetFreeTimeForGetPossibleServices(int? codeMeli, int calendarKey, string calendarType, int? departmentCode) =>
        DoctorShiftRanges(calendarKey, departmentCode).Where(x => x.CenterServices.Any()).Select(x => x.Date.Add(x.StartTime)).ToListAsync();

    /// <summary>
    /// The doctor's coming shift ranges in the department, for an in-person ("p") calendar only.
    /// </summary>
    private async Task<List<DateTime>> GetFreeTime(int? codeMeli, string calendarType, int calendarKey, int departmentCode) =>
        calendarType != "p" ? [] : await DoctorShiftRanges(calendarKey, departmentCode).Select(x => x.Date.Add(x.StartTime)).ToListAsync();

    private IQueryable<Domain.Entities.CenterDoctorShiftRange> DoctorShiftRanges(int doctorId, int? departmentCode) => _context.CenterDoctorShiftRanges
        .Where(x => x.Date >= DateTime.Today && x.Persons.Any(p => p.DoctorId == doctorId)
                    && (departmentCode == null || x.CenterDoctorShift.DepartmentId == departmentCode));

    /// <summary>
    /// The enabled consultation services of the doctor with this national code.
    /// </summary>
    private Task<List<DoctorServiceDto>> GetDoctorConferenceServiceAsync(int codeMeli) => _context.Doctors
        .Where(x => x.User.NationalCode == codeMeli.ToString())
        .SelectMany(x => x.ServiceDoctors).Where(x => x.Service.Enabled)
        .Select(x => new DoctorServiceDto { Id = x.ServiceId, Title = x.Service.Title })
        .ToListAsync();

    /// <summary>
    /// The center services of the doctor with this national code.
    /// </summary>
    private Task<List<DoctorServiceDto>> GetDoctorNormalServiceAsync(int codeMeli) => _context.DoctorCenterServices
        .Where(x => x.Doctor.User.NationalCode == codeMeli.ToString())
        .Select(x => new DoctorServiceDto { Id = x.ServiceDetailId, Title = x.ServiceDetail.Title })
        .ToListAsync();
}
