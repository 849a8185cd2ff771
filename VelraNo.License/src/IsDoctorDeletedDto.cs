/*
 * Immutable value record pairing a required doctor id with optional clinic and office ids.
 */
namespace VelraNo.License;

public record IsDoctorDeletedDto(int? ClinicId, int? OfficeId, int DoctorId);
