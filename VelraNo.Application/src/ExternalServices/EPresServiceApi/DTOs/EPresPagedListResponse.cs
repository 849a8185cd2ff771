/*
 * Wraps one page of EPres results: the items in List plus the PaginationParams that describe the
 * page.
 */
using System.Collections.Generic;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.ExternalServices.EPresServiceApi.DTOs;
public class EPresPagedListResponse<T>
{
    public List<T> List { get; set; }
    public PaginationParams Pagination { get; set; }
}
