/*
 * Per center, records a doctor's share for one service detail tied to one assistant user, given as
 * an optional whole-number percentage or an optional fixed amount.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorShareOfAssistantService : BaseCenterEntity
{
    public Doctor Doctor { get; set; }
    public int DoctorId { get; set; }
    public User Assistant { get; set; }
    public int AssistantId { get; set; }
    public ServiceDetail ServiceDetail { get; set; }
    public int ServiceDetailId { get; set; }
    public int? Percentage { get; set; }
    public long? FixedAmount { get; set; }
}
