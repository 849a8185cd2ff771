using VelraNo.Application.Exceptions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class ReserveTimeService
{
    /// <summary>
    /// Settings of the given center, with its clinic or office loaded for the center name; a center
    /// without a settings row gets default settings.
    /// </summary>
    private async Task<CenterSetting> GetCenterSettingAsync(BaseCenterDto centerInfo)
    {
        return centerInfo.ClinicId.HasValue
            ? await _context.CenterSettings.Include(x => x.Clinic).AsNoTracking()
                  .FirstOrDefaultAsync(x => x.ClinicId == centerInfo.ClinicId) ?? new CenterSetting()
            : await _context.CenterSettings.Include(x => x.Office).AsNoTracking()
                  .FirstOrDefaultAsync(x => x.OfficeId == centerInfo.OfficeId) ?? new CenterSetting();
    }

    /// <summary>
    /// Length of one visit of the doctor in minutes; booking is refused until it is set.
    /// </summary>
    private async Task<int> GetDoctorVisitTime(int doctorId)
    {
        var result = await _context.Doctors.Where(x => x.Id == doctorId)
            .Select(x => x.DurationOfVisit)
            .FirstOrDefaultAsync();
        if (result == 0)
            throw new BadRequestException("جهت ثبت نوبت ابتدا مدت زمان ویزیت پزشک را مشخص نمائید");
        return result;
    }
}
