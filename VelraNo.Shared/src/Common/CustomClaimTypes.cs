/*
 * Claim type names for the app's own user claims.
 */
namespace VelraNo.Shared.Common;

public static class CustomClaimTypes
{
    /// <summary>
    /// UserType holds "UserTypes", so its string differs from its name. The other constants use
    /// nameof, so CenterId holds "CenterId", and renaming any of them changes the claim string too.
    /// </summary>
    public const string UserType = "UserTypes";

    public const string CenterId = nameof(CenterId);

    public const string OfficeId = nameof(OfficeId);

    public const string ClinicId = nameof(ClinicId);

    public const string Offices = nameof(Offices);

    public const string Clinics = nameof(Clinics);
    public const string ExternalDoctorId = nameof(ExternalDoctorId);
    public const string PatientId = nameof(PatientId);
    public const string ReporterDoctorId = nameof(ReporterDoctorId);
    public const string DepartmentId = nameof(DepartmentId);
}
