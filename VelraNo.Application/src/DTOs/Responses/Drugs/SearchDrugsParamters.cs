/*
 * Carries a paged drug search: MagicParameter, code, name, an optional comment, format, and page
 * number and size.
 */
namespace VelraNo.Application.DTOs.Responses.Drugs;

public class SearchDrugsParamters
{
    public string MagicParameter { get; set; }
    public string DrugCode { get; set; }
    public string FullName { get; set; }
    public string? Comment { get; set; }
    public string Format { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
