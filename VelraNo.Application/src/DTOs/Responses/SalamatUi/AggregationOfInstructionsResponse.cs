/*
 * Sessions and codes gathered for a prescription step: the party, citizen and IHIO sessions, two
 * Samad codes and the IsTwoStep flag.
 */
namespace VelraNo.Application.DTOs.Responses.SalamatUi;

public class AggregationOfInstructionsResponse
{
    public string CpartySession { get; set; }
    public string CitizenSession { get; set; }
    public string IHIOSession { get; set; }
    public string ReferenceSamadCode { get; set; }
    public string SamadCode { get; set; }
    public bool IsTwoStep { get; set; }
}
