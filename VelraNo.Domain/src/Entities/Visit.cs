using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// The visit a reception is made for: the day of its treatment plan and the orders it gave, by
/// kind (laboratory, imaging, ultrasound, endoscopy, angiography and actions).
/// </summary>
public class Visit : BaseEntity
{
    public int? TreatmentPlanId { get; set; }
    public TreatmentPlan TreatmentPlan { get; set; }
    public ICollection<VisitLaboratory> Laboratories { get; set; } = new List<VisitLaboratory>();
    public ICollection<VisitImaging> Imagings { get; set; } = new List<VisitImaging>();
    public ICollection<VisitUltrasound> Ultrasounds { get; set; } = new List<VisitUltrasound>();
    public ICollection<VisitEndoscopy> Endoscopies { get; set; } = new List<VisitEndoscopy>();
    public ICollection<VisitAngiography> Angiographies { get; set; } = new List<VisitAngiography>();
    public ICollection<VisitAction> Actions { get; set; } = new List<VisitAction>();
}

/// <summary>
/// One service ordered in a visit; each kind of order is a table of its own.
/// </summary>
public abstract class VisitOrder : BaseEntity
{
    public int VisitId { get; set; }
    public int ServiceDetailId { get; set; }
}

public class VisitLaboratory : VisitOrder;

public class VisitImaging : VisitOrder;

public class VisitUltrasound : VisitOrder;

public class VisitEndoscopy : VisitOrder;

public class VisitAngiography : VisitOrder;

public class VisitAction : VisitOrder;
