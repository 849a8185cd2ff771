/*
 * Tax info request by order number and tax company type text; the response is empty.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetTaxInfoModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int OrderNumber { get; set; }
        public string TaxCompanyType { get; set; }
    }

    public record Response
    {
    }
}
