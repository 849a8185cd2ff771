/*
 * Sort direction, ascending as 1 and descending as 2.
 */
namespace VelraNo.Shared.AppEnums;

public enum Order_Type
{
    Ascending = 1,

    Descending = 2
}
