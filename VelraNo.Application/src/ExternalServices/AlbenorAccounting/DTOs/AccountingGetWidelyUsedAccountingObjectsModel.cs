/*
 * Request for widely used accounting objects of an optional type; each Response item gives the
 * object's id, code, title and type, plus an IsRecentlyAdded flag.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetWidelyUsedAccountingObjectsModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        /// <summary>The AccountingObjectType value asked for; null is taken as bank.</summary>
        public int? AccountingObjectType { get; set; }
    }

    public record Response
    {
        public bool IsRecentlyAdded { get; set; }
        public int? AccountingObjectId { get; set; }
        public string AccountingObjectCode { get; set; }
        public string AccountingObjectTitle { get; set; }
        public int? AccountingObjectType { get; set; }
    }
}
