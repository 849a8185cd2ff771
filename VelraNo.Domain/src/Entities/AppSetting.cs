/*
 * An entity holding one optional application version string, which is null until set.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class AppSetting : BaseEntity
{
    public string? AppVersion { get; set; }
}
