using VelraNo.Application.DTOs.Responses.AccountingReport;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetFeatureInstallmentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public Request() { }

        public Request(int nextDays) => NextDays = nextDays;

        public int NextDays { get; set; }
    }

    public record Response
    {
        public List<InstallmentPart> Parts { get; set; }
        public int AccountingObjectId { get; set; }
    }

    /// <summary>
    /// One part of an installment plan: its amount, due date and whether it is paid.
    /// </summary>
    public record InstallmentPart
    {
        public long Amount { get; set; }
        public DateTime DueDate { get; set; }
        public bool IsPaid { get; set; }
    }
}
