/*
 * Holds a center code, a center name and a software creator code as strings with no length limits.
 */
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;
public class MunicipalityReportSetting:BaseCenterEntity
{
    public string CenterCode { get; set; }
    public string CenterName { get; set; }
    public string SoftwareCreatorCode { get; set; }
}
