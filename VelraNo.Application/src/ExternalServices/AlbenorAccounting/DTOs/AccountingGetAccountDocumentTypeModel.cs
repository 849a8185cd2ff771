namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>
/// Groups the request and response shapes for reading accounting document types. The request adds
/// nothing to the base request fields.
/// </summary>
public record AccountingGetAccountDocumentTypeModel
{
    #region Request

    /// <summary>
    /// درخواست دریافت انواع سند حسابداری
    /// </summary>
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    #endregion

    #region Response

    /// <summary>
    /// نوع سند حسابداری
    /// </summary>
    public record Response
    {
        /// <summary>
        /// شناسه
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// عنوان
        /// </summary>
        public string? Title { get; set; }
    }

    #endregion
}
