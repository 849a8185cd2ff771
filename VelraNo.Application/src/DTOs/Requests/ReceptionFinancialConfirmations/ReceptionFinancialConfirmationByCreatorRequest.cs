/*
 * A creator's submission for one day, passing the bank rows and reception rows as domain entities.
 * It is written with global:: so the namespace resolves from the root.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;

public class ReceptionFinancialConfirmationByCreatorRequest
{
    public DateOnly ForDate { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.CreatorReceptionConfirmationBank> Banks { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.CreatorReceptionConfirmationDetail> Receptions { get; set; }
}
