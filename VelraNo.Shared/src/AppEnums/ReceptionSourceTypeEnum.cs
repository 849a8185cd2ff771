namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Where a reception was made. All (the default) stands for every source in the report filters.
/// </summary>
public enum ReceptionSourceTypeEnum
{
    All = 0,
    HospitalDailyServices = 1
}
