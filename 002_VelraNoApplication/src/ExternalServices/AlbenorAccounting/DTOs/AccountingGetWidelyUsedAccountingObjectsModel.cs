namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetWidelyUsedAccountingObjectsModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string AccountingObjectType { get; set; }
    }

    public record Response
    {
        public bool IsRecentlyAdded { get; set; }
        public int? AccountingObjectId { get; set; }
        public string AccountingObjectCode { get; set; }
        public string AccountingObjectTitle { get; set; }
        public string AccountingObjectType { get; set; }
    }
}
