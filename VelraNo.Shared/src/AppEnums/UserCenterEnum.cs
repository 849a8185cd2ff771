namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Where a user works; the receipts of a user of the Center are dated by the hospitalization's
/// save date, the others' by the receipt date.
/// </summary>
public enum UserCenterEnum
{
    Center = 1
}
