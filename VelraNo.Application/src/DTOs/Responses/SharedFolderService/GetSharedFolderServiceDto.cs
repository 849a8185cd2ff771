/*
 * Flattens one service line of a shared-folder reception into a single row, with patient, service,
 * tooth and room details.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Responses.SharedFolderService;

public class GetSharedFolderServiceDto
{
    public int Id { get; set; }
    public int ReceptionId { get; set; }
    public string PatientFullName { get; set; }
    public int PatientId { get; set; }
    public long PatientBalance { get; set; }
    public int ReceptionCustomId { get; set; }
    public int CenterServiceDetailId { get; set; }
    public int Count { get; set; }
    public string Comment { get; set; }
    public int? TreatmentPeriodServiceId { get; set; }
    public bool UseCustomServiceCost { get; set; }
    /// <summary>
    /// Tooth type, location and number are all nullable, so rows without tooth data leave them
    /// unset.
    /// </summary>
    public ToothType? ToothType { get; set; }
    public ToothLocation? ToothLocation { get; set; }
    public char? ToothNumber { get; set; }
    public string ServiceName { get; set; }
    public int? RoomNumber { get; set; }

}
