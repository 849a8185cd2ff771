namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Services the reports pick out by their service id.
/// </summary>
public enum BasicServices
{
    Endodontics = 1,
    RootCanalTreatment = 2
}
