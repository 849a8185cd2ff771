namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The account a reception's patient comes under; the daily receipts report counts the
/// additional patients (with children's) and the pure additional patients apart.
/// </summary>
public enum PatientAccountTypeEnum
{
    AdditionalPatient = 1,
    ChildrenAdditionalPatient = 2,
    PureAdditionalPatient = 3
}
