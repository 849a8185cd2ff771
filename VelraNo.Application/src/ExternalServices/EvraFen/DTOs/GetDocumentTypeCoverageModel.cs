using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// Subject-coverage lookup for a single document type, chosen by the id passed in Request.
/// </summary>
public sealed record GetDocumentTypeCoverageModel
{
    /// <summary>
    /// درخواست نمایش حوزه های موضوعی نوع سند
    /// </summary>
    public record Request(int id);

    /// <summary>
    /// پاسخ نمایش حوزه های موضوعی نوع سند
    /// </summary>
    public record Response;
}
