/*
 * Request linking a doctor to clinics, each entry giving clinic, department, an optional online
 * reservation cost and flags.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;

namespace VelraNo.Application.DTOs.Requests.DoctorClinic;

public class AddDoctorClinicDto
{
    public int DoctorId { get; set; }
    /// <summary>
    /// An array of DoctorClinicsDto entries, not plain ids.
    /// </summary>
    public DoctorClinicsDto[] ClinicId { get; set; }
}
public class DoctorClinicsDto
{
    public int ClinicId { get; set; }
    public int DepartmentId { get; set; }
    public long? OnlineReserveTimeCost { get; set; }

    /// <summary>
    /// ValidateNever excludes this flag from model validation.
    /// </summary>
    [ValidateNever]
    public bool TechnicalAssistant { get; set; }

    /// <summary>
    /// Defaults to false when the client omits it; an explicit null is still accepted.
    /// </summary>
    public bool? WithoutLogin { get; set; } = false;
}
