namespace VelraNo.Application.DTOs.Requests.Office;

/// <summary>
/// The unique id of an office, as text.
/// </summary>
public record OfficeUniqueIdDto(string UniqueId);
