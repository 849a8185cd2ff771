/*
 * A required label title of up to 100 characters, used by LabNormValue through LabelId.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.Laboratory;

public class LaboratoryNormLabel : BaseCenterEntity
{
    [Required]
    [MaxLength(100)]
    public string Title { get; set; }

}
