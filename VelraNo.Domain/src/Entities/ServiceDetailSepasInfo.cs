/*
 * Holds codes and names for a service, up to 200 characters each; [Owned] makes EF Core map it as
 * part of its owning entity.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

[Owned]
public class ServiceDetailSepasInfo
{
    [MaxLength(200)]
    public string? LoincCode { get; set; }
    [MaxLength(200)]
    public string? Name { get; set; }
    
    [MaxLength(200)]
    public string? CategoryName { get; set; }
    [MaxLength(200)]
    public string? CategoryCode { get; set; }
}
