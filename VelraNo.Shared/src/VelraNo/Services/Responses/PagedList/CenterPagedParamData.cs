using VelraNo.Services.Dto.Requests;

namespace VelraNo.Services.Responses.PagedList;

/// <summary>
/// A list request of one center (clinic or office) that asks for one page; the center rules come
/// from BaseCenterDto.
/// </summary>
public class CenterPagedParamData : BaseCenterDto
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
