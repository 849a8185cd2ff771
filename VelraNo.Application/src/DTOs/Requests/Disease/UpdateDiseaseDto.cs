/*
 * Carries a disease Id with its new required name and optional parent id.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Disease;
public class UpdateDiseaseDto
{
    public int Id { get; set; }
    [Required, MaxLength(150)]
    public string Name { get; set; }
    public int? ParentId { get; set; }
}
