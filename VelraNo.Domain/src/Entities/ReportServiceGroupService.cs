/*
 * A join row tying one ServiceDetail to one ReportServiceGroup through the two integer keys it
 * declares.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class ReportServiceGroupService : BaseEntity
    {
        public int ReportServiceGroupId { get; set; }
        public int ServiceDetailId { get; set; }
        public ReportServiceGroup ReportServiceGroup { get; set; }
        public ServiceDetail ServiceDetail { get; set; }
    }
}
