using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetTransactionsModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        public int? GeneralAccountId { get; set; }
        public int SubsidiaryAccountId { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public OrderBy? OrderBy { get; set; }
        public global::VelraNo.Application.DTOs.Requests.Gallery.OrderType? OrderType { get; set; }
    }

    public record Response
    {
    }
}
