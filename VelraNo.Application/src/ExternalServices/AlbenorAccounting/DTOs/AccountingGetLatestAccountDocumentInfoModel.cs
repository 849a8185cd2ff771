/*
 * Request by optional financial year, document type, center and apartment; the response holds the
 * latest account document's tracking serial number.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetLatestAccountDocumentInfoModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? FinancialYearId { get; set; }
        public int DocumentType { get; set; }
        public int CenterId { get; set; }
        public int ApartmentId { get; set; }
    }

    public record Response
    {
        public int TrackingSerialNumber { get; set; }
    }
}
