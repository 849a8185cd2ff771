/*
 * Drug entry tied to a doctor and a reason for reference, with Format, Nationalnumber and
 * Genericcode required and the rest optional.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DoctorReasonForReference;

public class SalamatDrugRepoDto
{
    public int? Id { get; set; }
    public string? Fullname { get; set; }
    public string? Interfacename { get; set; }
    /// <summary>
    /// Required also rejects empty and whitespace-only strings, for each of the three required
    /// fields.
    /// </summary>
    [Required]
    public string Format { get; set; }
    [Required]
    public string Nationalnumber { get; set; }
    [Required]
    public string Genericcode { get; set; }
    public string? Iscoverd { get; set; }

    public string? Searchclause { get; set; }
    public string? Erx { get; set; }

    public string? Size { get; set; }
    public string? Instruction { get; set; }

    public int? DoctorId { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public string? Usage { get; set; }
    /// <summary>
    /// Non-nullable, so it is 0 when the client omits it.
    /// </summary>
    public int Count { get; set; }
}
