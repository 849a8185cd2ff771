namespace VelraNo.Shared.AppEnums;

/// <summary>
/// A doctor's part in a reception; a reception's referrer is its ExternalDoctor.
/// </summary>
public static class DoctorType
{
    public const string Referrer = "Referrer";
}
