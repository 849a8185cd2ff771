namespace VelraNo.Shared.AppEnums;

/// <summary>
/// How a reception's cash was settled; the outpatient report leaves out the receptions returned
/// to the clinic and hospital.
/// </summary>
public enum ReceptionCashOptionEnum
{
    Returned4ClinicAndHospital = 1
}
