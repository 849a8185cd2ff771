using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Accounting;

/// <summary>
/// An accounting document as the accounting server lists it, matched by name.
/// </summary>
public class GetAccountingDocumentResponse
{
    public int Id { get; set; }
    public DateTime RegisterDate { get; set; }
    public string? Description { get; set; }
    public AccountingDocumentType Type { get; set; }
    public AccountDocumentStatus Status { get; set; }
    public int? FollowingDocumentId { get; set; }
    public string? CreatorId { get; set; }
    public int CustomId { get; set; }
    public DateTime CreateDate { get; set; }
    public string TypeName { get; set; }
    public string StatusName { get; set; }
    public long TotalAmount { get; set; }
}
