/*
 * Defines a doctor's text laboratory group by a required title of up to 200 characters. Its
 * labels, normal ranges and recorded values are separate rows that point back through
 * LaboratoryGroupId, reached here through three collections.
 */
using VelraNo.Domain.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class TextLaboratoryGroup: BaseEntity
    {



        [Required]
        [MaxLength(200)]
        public string Title { get; set; }




        public int DoctorId { get; set; }
        public virtual Doctor Doctor { get; set; }

        public virtual ICollection<TextLaboratoryLabel> TextLaboratoryLabels { get; set; }
        public virtual ICollection<TextLaboratoryNormalValue> TextLaboratoryNormalValues { get; set; }
        public virtual ICollection<TextLaboratoryValue> TextLaboratoryValues { get; set; }

    }
}
