/*
 * Holds one bank's deposit and withdrawal totals as long sums, kept in a
 * ReceptionFinancialConfirmation's Banks list.
 */
namespace VelraNo.Domain.Entities;

public class CreatorReceptionConfirmationBank
{
    public long TotalDeposit { get; set; }
    public long TotalWithdraw { get; set; }
    public int BankId { get; set; }
    public Bank Bank { get; set; }
}
