using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    /// <summary>
    /// A free-text line on a reception with an optional amount.
    /// </summary>
    public class ServiceDetail : BaseEntity
    {

        public int ReceptionId { get; set; }

        /// <summary>
        /// Defaults to an empty string so a new row has no null text.
        /// </summary>
        public string LabelText { get; set; } = "";
        public string Description { get; set; } = "";
        /// <summary>
        /// Null means no amount was given, which is distinct from zero.
        /// </summary>
        public long? Amount { get; set; }

        public virtual Reception Reception { get; set; }
    }
}
