using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.Accounting;
/// <summary>
/// Links a reception to an accounting document.
/// </summary>
public class ReceptionAccountDocument : BaseEntity
{
    /// <summary>
    /// سند حسابداری
    /// </summary>
    public int AccountDocumentId { get; set; }

    /// <summary>
    /// A reception can own several document rows.
    /// </summary>
    public int ReceptionId { get; set; }

    /// <summary>
    /// اگر این سند جمع بندی شده باشد در جمع بندی بیمه ها جمع بندی میگردد
    /// </summary>
    public bool IsConsolidated { get; set; }

    public Reception Reception { get; set; }
}
