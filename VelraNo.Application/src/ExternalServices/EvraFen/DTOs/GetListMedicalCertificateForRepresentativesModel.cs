using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// Request takes the national code as a plain string; this type applies no format or length check.
/// </summary>
public sealed record GetListMedicalCertificateForRepresentativesModel
{
    /// <summary>
    /// درخواست نمایش لیست گواهی پزشکی لرزه در حین کار نمایندگان
    /// </summary>
    public record Request(string nationalCode);

    /// <summary>
    /// پاسخ نمایش لیست گواهی پزشکی لرزه در حین کار نمایندگان
    /// </summary>
    public record Response;
}
