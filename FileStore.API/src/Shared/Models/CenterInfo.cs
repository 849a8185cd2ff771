namespace FileStore.API.Shared.Models;

/// <summary>
/// The caller's center, read from its bearer token; a center is a clinic or an office, so one of
/// ClinicId and OfficeId is usually null. CenterId is the center's unique id, the Guid VelraNo writes.
/// </summary>
public class CenterInfo
{
    public Guid CenterId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
