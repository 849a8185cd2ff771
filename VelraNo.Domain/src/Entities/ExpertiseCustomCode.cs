/*
 * A custom code of up to 50 characters attached to one expertise, kept as a center entity.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class ExpertiseCustomCode: BaseCenterEntity
{
    public int ExpertiseId { get; set; }
    [MaxLength(50)]
    public string Code { get; set; } = default!;
    public Expertise Expertise { get; set; }= default!;
}
