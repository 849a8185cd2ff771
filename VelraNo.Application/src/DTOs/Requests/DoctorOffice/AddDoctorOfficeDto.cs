/*
 * Request linking a doctor to offices; each entry carries office, department, an optional online
 * reservation cost and flags.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorOffice;

public class AddDoctorOfficeDto
{
    public int DoctorId { get; set; }
    /// <summary>
    /// An array of DoctorOfficesDto entries, not plain ids.
    /// </summary>
    public DoctorOfficesDto[] OfficeId { get; set; }
}
public class DoctorOfficesDto
{
    public int OfficeId { get; set; }
    [Required]
    public int DepartmentId { get; set; }
    public long? OnlineReserveTimeCost { get; set; }

    /// <summary>
    /// Excluded from model validation by ValidateNever; WithoutLogin below defaults to false when
    /// omitted, though an explicit null is accepted.
    /// </summary>
    [ValidateNever]
    public bool TechnicalAssistant { get; set; }

    public bool? WithoutLogin { get; set; } = false;
}
