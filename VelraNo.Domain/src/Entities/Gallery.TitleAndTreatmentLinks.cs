using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    /// <summary>
    /// An image may be tagged with a teeth-island type and a treatment plan; both links are
    /// optional, like the reception and the done service.
    /// </summary>
    public partial class Gallery
    {
        [MaxLength(200)] public string Title { get; set; }

        [ForeignKey(nameof(TeethIslandType))] public int? TeethIslandTypeId { get; set; }

        /// <summary>
        /// Nullable, so an image may exist without a reception, a plan or a service.
        /// </summary>
        [ForeignKey(nameof(TreatmentPlan))] public int? TreatmentPlanId { get; set; }

        public virtual TeethIslandType TeethIslandType { get; set; }

        public virtual TreatmentPlan TreatmentPlan { get; set; }

    }
}
