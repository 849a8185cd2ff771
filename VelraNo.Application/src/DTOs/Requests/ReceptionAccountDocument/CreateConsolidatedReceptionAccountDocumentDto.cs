/*
 * Asks for one consolidated accounting document over receptions given by ids and a From–UpTo
 * range. It also takes an optional creator, description, register date and financial year.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionAccountDocument;

public class CreateConsolidatedReceptionAccountDocumentDto
{
    public int[] ReceptionIds { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? CreatorId { get; set; }
    public string Description { get; set; }
    public DateTime? RegisterDate { get; set; }
    public int? FinancialYearId { get; set; }
}
