/*
 * A flat drug row keyed by a plain Id rather than a base entity. It holds a required full name and
 * optional comment and code fields, each capped at 500 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;

public class Drugs
{
    public int Id { get; set; }

    [MaxLength(500)]
    public string FullName { get; set; } = default!;
    [MaxLength(500)]
    public string? Comment { get; set; }
    [MaxLength(500)]
    public string? IRC { get; set; }
    [MaxLength(500)]
    public string? ERX { get; set; }
    [MaxLength(500)]
    public string? GenericCode { get; set; }
    /// <summary>
    /// IsCoverd and Format are stored as single-character columns, while FormatCalculated and
    /// ErxCalculated are separate flags.
    /// </summary>
    [Column(TypeName = "char(1)")]
    public char IsCoverd { get; set; }
    [Column(TypeName = "char(1)")]
    public char Format { get; set; }
    public bool FormatCalculated { get; set; }
    public bool ErxCalculated { get; set; }
}
