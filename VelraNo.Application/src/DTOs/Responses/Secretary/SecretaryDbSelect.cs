namespace VelraNo.Application.DTOs.Responses.Secretary;

/// <summary>
/// One secretary of the current center as the list query reads it, before it is mapped to
/// SecretaryListResponse; IsDelete is filled after the query.
/// </summary>
public class SecretaryDbSelect
{
    public global::VelraNo.Domain.Entities.User User { get; set; }
    public int? CustomId { get; set; }
    public bool IsDelete { get; set; }
}
