/*
 * One day's financial confirmation for a creator. ForDate is a DateOnly, so it has no time part.
 * CreatorConfirmerId is required, while AccountantConfirmerId is nullable. IsConfirmed and
 * IsDeclined are two separate flags. The global:: prefix makes VelraNo.Domain resolve from the
 * root namespace, not relative to the current one.
 */
namespace VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;

public class GetReceptionFinancialConfirmationDetailResponse
{
    public int Id { get; set; }
    public DateOnly ForDate { get; set; }
    public int CreatorConfirmerId { get; set; }
    public int? AccountantConfirmerId { get; set; }
    public bool IsConfirmed { get; set; }
    public bool IsDeclined { get; set; }
    public string? AccountantComment { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.CreatorReceptionConfirmationDetail> Receptions { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.CreatorReceptionConfirmationBank> Banks { get; set; }
}
