/*
 * Collects the filters and paging values for a Tamin paraclinic service search by service name,
 * codes and type.
 */
namespace VelraNo.Application.DTOs.Responses.ParaClinics;

public class SearchTaminParaClinicsParams
{
    public string MagicParameter { get; set; }
    public string SrvName { get; set; }
    public string SrvCode { get; set; }
    public string WsSrvCode { get; set; }
    public string SrvType { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
