/*
 * Shapes for reading one account document by id; the response carries its ids, register date,
 * type, status, creator and transactions in the add-document model's shape.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountDocumentByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        /// <summary>
        /// Nullable, so a request can be built with no id set.
        /// </summary>
        public int? AccountDocumentId { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        public int? CustomId { get; set; }
        public DateTime RegisterDate { get; set; }
        public string? Description { get; set; }
        public AccountingDocumentType Type { get; set; }
        public AccountDocumentStatus Status { get; set; }
        public string? CreatorId { get; set; }
        public List<AccountingAddAccountDocumentModel.Request.TransactionDto> Transactions { get; set; } = [];
    }
}
