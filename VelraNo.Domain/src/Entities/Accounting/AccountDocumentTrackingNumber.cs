using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.Accounting;

/// <summary>
/// The last tracking serial number handed out on one day (the row's CreateDate) for one center,
/// document type, apartment and complete code; the next document of that key gets the number after it.
/// </summary>
public class AccountDocumentTrackingNumber : BaseEntity
{
    public int CenterId { get; set; }
    public int DocumentType { get; set; }
    public int ApartmentCode { get; set; }
    public string? CompleteCode { get; set; }
    public int TrackingNumber { get; set; }
}
