using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    /// <summary>
    /// An image attached to a patient and a teeth-island type; reception, treatment plan and done
    /// service are optional links.
    /// </summary>
    public class Gallery : BaseCenterEntity
    {
        /// <summary>
        /// Only the file name is stored here; this row carries no image bytes.
        /// </summary>
        [MaxLength(200)] public string FileName { get; set; }
        [MaxLength(200)] public string Title { get; set; }
        [ForeignKey(nameof(Patient))] public int PatientId { get; set; }

        [ForeignKey(nameof(TeethIslandType))] public int TeethIslandTypeId { get; set; }

        /// <summary>
        /// Nullable, so an image may exist without a reception, a plan or a service.
        /// </summary>
        [ForeignKey(nameof(Reception))] public int? ReceptionId { get; set; }
        [ForeignKey(nameof(TreatmentPlan))] public int? TreatmentPlanId { get; set; }
        [ForeignKey(nameof(DoneService))] public int? DoneServiceId { get; set; }

        public virtual Patient Patient { get; set; }
        public virtual TeethIslandType TeethIslandType { get; set; }
        public virtual Reception Reception { get; set; }

        public virtual TreatmentPlan TreatmentPlan { get; set; }

        public virtual DoneService DoneService { get; set; }
    }
}
