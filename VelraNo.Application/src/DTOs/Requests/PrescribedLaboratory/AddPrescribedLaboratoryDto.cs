/*
 * Request to save a batch of laboratory items for one reception by one doctor, with optional
 * clinic and office ids.
 */
namespace VelraNo.Application.DTOs.Requests.PrescribedLaboratory;

public class AddPrescribedLaboratoryDto
{
    public List<PrescribedLaboratoryItemDto> Paraclinics { get; set; }
    public int ReceptionId { get; set; }
    public int DoctorId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
