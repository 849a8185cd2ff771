/*
 * Links one Reception by ReceptionId into a ReceptionFinancialConfirmation's Receptions list.
 */
namespace VelraNo.Domain.Entities;

public class CreatorReceptionConfirmationDetail
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
}
