namespace VelraNo.Application.DTOs.Requests.Clinic;

/// <summary>
/// The unique id of a clinic, as text.
/// </summary>
public record ClinicUniqueIdDto(string UniqueId);
