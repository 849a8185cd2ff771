/*
 * Which date a reception filter applies to, the reception date or the pay date.
 */
namespace VelraNo.Shared.AppEnums;

public enum ReceptionDateFilterType
{
    ReceptionDate = 1,
    PayDate = 2
}
