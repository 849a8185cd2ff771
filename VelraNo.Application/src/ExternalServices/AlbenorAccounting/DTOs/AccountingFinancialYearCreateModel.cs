/*
 * Request to create a financial year from StartDate to EndDate, optionally for a clinic or office;
 * IsHalfYear is an int.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingFinancialYearCreateModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int IsHalfYear { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public record Response
    {
    }
}
