/*
 * A named set of gallery images for one patient and one doctor within a center, linked through
 * RelatedImage rows. Both the patient and doctor keys are non-nullable, so each group needs both.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class RelatedImageGroup : BaseCenterEntity
    {
        [MaxLength(100)]
        [Required]
        public string Name { get; set; }
        public virtual Patient Patient { get; set; }
        public int PatientId { get; set; }
        public virtual Doctor Doctor { get; set; }
        public int DoctorId { get; set; }
        public virtual ICollection<RelatedImage> RelatedImages { get; set; }
    }
}
