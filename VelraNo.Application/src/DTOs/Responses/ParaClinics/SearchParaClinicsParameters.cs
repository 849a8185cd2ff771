/*
 * Collects the filters and paging values for a paraclinic service search.
 */
namespace VelraNo.Application.DTOs.Responses.ParaClinics;

public class SearchParaClinicsParameters
{
    public string ServiceType { get; set; }
    public string MagicParameter { get; set; }
    public string Name { get; set; }
    public string? SearchClause { get; set; }
    public string? NationalCode { get; set; }
    public string Description { get; set; }
    public string? Symbol { get; set; }
    /// <summary>
    /// PageNumber and PageSize choose which slice of the matches comes back.
    /// </summary>
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
