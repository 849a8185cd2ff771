/*
 * A required disease name of up to 150 characters and an optional parent id.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Disease;
public class AddDiseaseDto
{
    [Required, MaxLength(150)]
    public string Name { get; set; }
    public int? ParentId { get; set; }
}
