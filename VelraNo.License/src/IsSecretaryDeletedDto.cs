/*
 * Immutable value record pairing a required secretary id with optional clinic and office ids.
 */
namespace VelraNo.License;

public record IsSecretaryDeletedDto(int? ClinicId, int? OfficeId, int SecretaryId);
