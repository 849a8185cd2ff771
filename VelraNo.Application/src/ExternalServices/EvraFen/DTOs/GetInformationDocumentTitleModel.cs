using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// Information lookup for a single document title, chosen by the id passed in Request.
/// </summary>
public sealed record GetInformationDocumentTitleModel
{
    /// <summary>
    /// درخواست نمایش اطلاعاتی عناوین اسناد
    /// </summary>
    public record Request(int id);

    /// <summary>
    /// پاسخ نمایش اطلاعاتی عناوین اسناد
    /// </summary>
    public record Response;
}
