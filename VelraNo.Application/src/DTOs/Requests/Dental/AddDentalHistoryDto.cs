/*
 * Carries one dental history entry tied to a reception, with range-limited tooth fields and an
 * optional description.
 */
using Newtonsoft.Json;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Dental;
public class AddDentalHistoryDto
{
    public int ReceptionId { get; set; }
    [Range(1, 3)]
    public ToothType ToothType { get; set; }
    [Range(1, 7)]
    public ToothLocation Location { get; set; }
    /// <summary>
    /// Range skips null, so an entry may have no tooth number.
    /// </summary>
    [Range(1, 8)]
    public int? ToothNumber { get; set; }
    [MaxLength(250)]
    public string? Description { get; set; }
}
