namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The kind of a done service as DoneService.ServiceTypeId holds it: laboratory (clinical) or
/// paraclinic (imaging) services; other kinds have other ids.
/// </summary>
public enum ServiceType
{
    ClinicalService = 1,
    ParaclinicService = 2
}
