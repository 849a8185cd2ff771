/*
 * Request to save a batch of PrescribedDrugDto items for one reception by one doctor. The reason
 * for reference, clinic id and office id are each optional.
 */
using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Application.DTOs.Requests.PrescribeDrug;

public class AddPrescribeDrugDto
{
    public ICollection<PrescribedDrugDto> Drugs { get; set; }
    public int ReceptionId { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public int DoctorId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
