namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingDeleteAccountDocumentModel
{
    /// <summary>
    /// FromApp starts true unless set; an unset AccountDocumentId stays 0.
    /// </summary>
    public record Request : BaseAlbenorAccountingRequest
    {
        /// <summary>
        ///     شناسه سند حسابداری
        /// </summary>
        public int AccountDocumentId { get; set; }

        /// <summary>
        ///     از اپ
        /// </summary>
        public bool FromApp { get; set; } = true;
    }
}
