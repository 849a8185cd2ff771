/*
 * Carries several dental history entries for one reception, each with tooth fields, a description
 * and a list of done center service details.
 */
using Newtonsoft.Json;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Dental;

public class AddDentalHistoryRangeDto
{
    public int ReceptionId { get; set; }
    public List<AddRangeDentalHistoryItemDto> Histories { get; set; }
}

public class AddRangeDentalHistoryItemDto
{
    /// <summary>
    /// Newtonsoft.Json skips this property, so a value sent in the body is not read; it stays 0
    /// unless code sets it.
    /// </summary>
    [JsonIgnore]
    public int ReceptionId { get; set; }
    [Range(1, 3)]
    public ToothType ToothType { get; set; }
    [Range(1, 7)]
    public ToothLocation Location { get; set; }
    [Range(1, 8)]
    public int? ToothNumber { get; set; }
    [MaxLength(250)]
    public string? Description { get; set; }
    public List<DentalHistoryDoneServiceDto>? DentalHistoryDoneServices { get; set; } = new List<DentalHistoryDoneServiceDto>();
}
public class DentalHistoryDoneServiceDto
{
    public int CenterServiceDetailId { get; set; }
}
