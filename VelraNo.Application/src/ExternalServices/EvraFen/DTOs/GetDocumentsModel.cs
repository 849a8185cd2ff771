using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// Groups the paged document-list call; PageNo and PageSize are passed unchecked, with no range
/// limits here.
/// </summary>
public class GetDocumentsModel
{
    /// <summary>
    /// درخواست نمایش لیست مدارک
    /// </summary>
    public record Request(int PageNo, int PageSize);

    /// <summary>
    /// پاسخ نمایش لیست مدارک
    /// </summary>
    public record Response;
}
