/*
 * Carries the Id of a dental history entry with its new tooth type, location, number and
 * description, under the same ranges used when adding.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Dental;
public class UpdateDentalHistoryDto
{
    public int Id { get; set; }
    [Range(1, 3)]
    public ToothType ToothType { get; set; }
    [Range(1, 7)]
    public ToothLocation Location { get; set; }
    [Range(1, 8)]
    public int? ToothNumber { get; set; }
    [MaxLength(250)]
    public string? Description { get; set; }
}
