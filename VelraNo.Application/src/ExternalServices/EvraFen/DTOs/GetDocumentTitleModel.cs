using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// Keeps the document-title call's request and response shapes under one name.
/// </summary>
public sealed record GetDocumentTitleModel
{
    /// <summary>
    /// درخواست نمایش عناوین اسناد
    /// </summary>
    public record Request;

    /// <summary>
    /// پاسخ نمایش عناوین اسناد
    /// </summary>
    public record Response;
}
