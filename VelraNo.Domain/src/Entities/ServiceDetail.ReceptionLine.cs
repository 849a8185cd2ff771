using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    /// <summary>
    /// A service detail may also stand as a free-text line on a reception, with an optional amount.
    /// </summary>
    public partial class ServiceDetail
    {

        public int? ReceptionId { get; set; }

        /// <summary>
        /// Defaults to an empty string so a new row has no null text.
        /// </summary>
        public string LabelText { get; set; } = "";
        /// <summary>
        /// Null means no amount was given, which is distinct from zero.
        /// </summary>
        public long? Amount { get; set; }

        public virtual Reception Reception { get; set; }
    }
}
