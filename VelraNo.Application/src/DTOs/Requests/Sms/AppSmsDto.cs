namespace VelraNo.Application.DTOs.Requests.Sms;

/// <summary>
/// A booking SMS to the booking's patient, at the given clinic or office, sent on behalf of the
/// given kind of user.
/// </summary>
public class AppSmsDto(DoctorReserveTime reserveTime, int? clinicId, int? officeId, AppUserType userType)
{
    public DoctorReserveTime ReserveTime { get; } = reserveTime;
    public int? ClinicId { get; } = clinicId;
    public int? OfficeId { get; } = officeId;
    public AppUserType UserType { get; } = userType;
}
