/*
 * An accountant's verdict on one creator's day, keyed by CreatorId and ForDate, with confirm and
 * decline flags and an optional comment.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;

public class ReceptionFinancialConfirmationByAccountantRequest
{
    public int CreatorId { get; set; }
    public DateOnly ForDate { get; set; }
    public bool IsConfirmed { get; set; }
    public bool IsDeclined { get; set; }
    public string? AccountantComment { get; set; }
}
