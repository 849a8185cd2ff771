/*
 * Metric check request; NationalNumber is required and must be at least ten characters.
 */
using System.ComponentModel.DataAnnotations;


namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class SalamatHasMetricDto
{
    [Required]
    [MinLength(10)]
    public string NationalNumber { get; set; }

    public string DoctorSession { get; set; }
}
