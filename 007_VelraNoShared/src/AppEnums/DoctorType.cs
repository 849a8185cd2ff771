namespace VelraNo.Shared.AppEnums;

/// <summary>
/// A doctor's part in a reception, as the reception's doctor rows store it.
/// </summary>
public static class DoctorType
{
    public const string Referrer = "Referrer";
}
