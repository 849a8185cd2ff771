/*
 * Records one day's financial confirmation in a center: per-bank totals, the receptions covered,
 * the creator who confirmed, and an optional accountant confirmer with a comment. IsConfirmed and
 * IsDeclined are separate flags, and this class does not keep them exclusive.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ReceptionFinancialConfirmation : BaseCenterEntity
{
    public DateOnly ForDate { get; set; }
    public List<CreatorReceptionConfirmationBank> Banks { get; set; }
    public List<CreatorReceptionConfirmationDetail> Receptions { get; set; }
    public User CreatorConfirmer { get; set; }
    [ForeignKey(nameof(CreatorConfirmer))]
    public int CreatorConfirmerId { get; set; }
    public User AccountantConfirmer { get; set; }
    [ForeignKey(nameof(AccountantConfirmer))]
    public int? AccountantConfirmerId { get; set; }
    public bool IsConfirmed { get; set; }
    public bool IsDeclined { get; set; }
    
    [MaxLength(1000)]
    public string? AccountantComment { get; set; }

}
