/*
 * EF Core owned type that stores optional header and footer files as raw bytes in the owner's
 * table.
 */
using Microsoft.EntityFrameworkCore;
namespace VelraNo.Domain.Entities;

[Owned]
public class ParaClinicReportSetting
{
    public byte[]? HeaderFile { get; set; }
    public byte[]? FooterFile { get; set; }
}
