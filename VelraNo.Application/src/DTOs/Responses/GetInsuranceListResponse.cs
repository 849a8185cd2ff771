namespace VelraNo.Application.DTOs.Responses;

/// <summary>
/// The Insurance's own columns, matched by name.
/// </summary>
public class GetInsuranceListResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Name { get; set; }
    public string CenterCode { get; set; }
    public string Comment { get; set; }
}
