/*
 * Holds an owned group of service credentials and identifiers stored with a center, each capped by
 * MaxLength. It also reports whether the required fields are filled.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Domain.Common;

[Owned]
public class SepasSetting
{
    [MaxLength(2000)]
    public string? AuthorizationCode { get; set; }
    [MaxLength(500)]
    public string? Username { get; set; }
    [MaxLength(500)]
    public string? Password { get; set; }
    [MaxLength(700)]
    public string? SystemId { get; set; }
    [MaxLength(700)]
    public string? SiamId { get; set; }
    [MaxLength(700)]
    public string? UniversityId { get; set; }
    /// <summary>
    /// Returns true only when AuthorizationCode, Username and Password each contain a
    /// non-whitespace character. SystemId, SiamId and UniversityId are ignored.
    /// </summary>
    public bool IsValidState() => !string.IsNullOrWhiteSpace(AuthorizationCode) && !string.IsNullOrWhiteSpace(Username) && !string.IsNullOrWhiteSpace(Password);
}
