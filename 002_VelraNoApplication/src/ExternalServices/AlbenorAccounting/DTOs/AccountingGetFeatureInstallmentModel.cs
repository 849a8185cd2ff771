using VelraNo.Application.DTOs.Responses.AccountingReport;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetFeatureInstallmentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int NextDays { get; set; }
    }

    public record Response
    {
        public List<AccountingReportBalancePartsResponse> Parts { get; set; }
        public int AccountingObjectId { get; set; }
    }
}
