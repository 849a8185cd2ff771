/*
 * Declares three strings for a doctor's center, namely employment type, insurance number and
 * personnel number, each capped by MaxLength at 150 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Doctor;

public interface IDoctorCenterInfo
{
    [MaxLength(150)]
    string EmploymentType { get; set; }

    [MaxLength(150)]
    string InsuranceNumber { get; set; }

    [MaxLength(150)]
    string PersonnelNumber { get; set; }
}
