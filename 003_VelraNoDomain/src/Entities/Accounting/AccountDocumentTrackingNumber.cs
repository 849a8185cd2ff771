using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.Accounting;

/// <summary>
/// The last tracking serial number handed out on one day for one center, document type, apartment
/// and complete code; the next document of that key gets the number after it.
/// </summary>
public class AccountDocumentTrackingNumber : BaseEntity
{
    public int CreateDateDay { get; set; }
    public int CreateDateMonth { get; set; }
    public int CreateDateYear { get; set; }
    public int CenterId { get; set; }
    public int DocumentType { get; set; }
    public int ApartmentCode { get; set; }
    public string? CompleteCode { get; set; }
    public int TrackingNumber { get; set; }
}
