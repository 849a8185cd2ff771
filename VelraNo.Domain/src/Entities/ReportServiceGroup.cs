/*
 * A titled set of services, optionally owned by one doctor, whose members are
 * ReportServiceGroupService rows.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class ReportServiceGroup : BaseCenterEntity
    {
        public string Title { get; set; }
        public int? DoctorId { get; set; }
        public Doctor Doctor { get; set; }
        public ICollection<ReportServiceGroupService> Services { get; set; }
    }
}
