/*
 * Input for a money transfer account document. It gives an amount from an origin to a destination
 * accounting object, with a register date and description. It also carries an optional clinic or
 * office and a transfer type from the shared enums.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class CreateMoneyTransferAccountDocumentRequestDto
{
    public int? FinancialYearId { get; set; }
    public DateTime RegisterDate { get; set; }
    public string AccountDocumentDescription { get; set; }
    public int OriginAccountingObjectId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int DestinationAccountingObjectId { get; set; }
    public long Amount { get; set; }
    public MoneyTransferType TransferType { get; set; }
}
