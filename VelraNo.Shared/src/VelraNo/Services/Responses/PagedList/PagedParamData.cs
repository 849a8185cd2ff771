namespace VelraNo.Services.Responses.PagedList;

/// <summary>
/// The page a list request asks for: PageNumber counts from 1, PageSize is the rows on a page.
/// </summary>
public class PagedParamData
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
