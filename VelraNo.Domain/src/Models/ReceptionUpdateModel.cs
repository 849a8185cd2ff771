/*
 * Immutable record with a reception id and optional assistant, doctor and external doctor ids.
 */
namespace VelraNo.Domain.Models
{
    public record ReceptionUpdateModel(
        int ReceptionId,
        int? AssistantId,
        int? DoctorId,
        int? ExternalDoctorId);
}
