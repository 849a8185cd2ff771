/*
 * Immutable value record pairing a required assistant id with optional clinic and office ids.
 */
namespace VelraNo.License;

public record IsAssistantDeletedDto(int? ClinicId, int? OfficeId, int AssistantId);
