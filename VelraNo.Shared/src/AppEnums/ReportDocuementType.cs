/*
 * Source a report document refers to, numbered 1 to 3.
 */
namespace VelraNo.Shared.AppEnums;

public enum ReportDocuementType
{
    Reception = 1,
    Services = 2,
    Material = 3
}
