/*
 * Names a center-scoped classification; Name is required and limited to 100 characters.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ServiceDetailClassification : BaseCenterEntity
{
    [MaxLength(100)] [Required] 
    public string Name { get; set; }
}
