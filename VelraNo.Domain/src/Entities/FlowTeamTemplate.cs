using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A team's flow template for one of its services; its formulas run in the order of the
/// FlowTeamTemplateFlowFormula rows.
/// </summary>
public class FlowTeamTemplate : BaseCenterEntity
{
    [MaxLength(500)]
    public string Title { get; set; }
    public int TeamId { get; set; }
    public Team Team { get; set; }
    public int? TeamServiceId { get; set; }
    public TeamService TeamService { get; set; }
    public ICollection<FlowTeamTemplateFlowFormula> FlowTeamTemplateFlowFormulas { get; set; }
}
