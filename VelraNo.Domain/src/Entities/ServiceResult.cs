/*
 * A predefined center result with a required value of up to 500 characters, an optional code and a
 * type.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class ServiceResult : BaseCenterEntity
{
    [MaxLength(100)]
    public string? Code { get; set; }

    [Required]
    [MaxLength(500)]
    public string Value { get; set; } = null!;

    public ServiceResultType Type { get; set; }
}
