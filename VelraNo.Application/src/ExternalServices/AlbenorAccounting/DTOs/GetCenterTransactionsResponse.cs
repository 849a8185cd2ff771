using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>
/// One transaction row of the center's ledger as the accounting server returns it, with the name of
/// its accounting object filled in here.
/// </summary>
public class GetCenterTransactionsResponse
{
    public int Id { get; set; }
    public int? AccountingObjectId { get; set; }
    public string AccountingObjectName { get; set; }
    public DateTime CreateDate { get; set; }
    public int? AccountDocumentId { get; set; }
    public int? AccountDocumentCustomId { get; set; }
    public int? SubsidiaryAccountId { get; set; }
    public string SubsidiaryAccountName { get; set; }
    public string Description { get; set; }
    public AccountTransactionType TransactionType { get; set; }
    public long Amount { get; set; }
    public long Balance { get; set; }
}

/// <summary>
/// A ledger row as exported to Excel: dates in the Jalali calendar and the amount split into a debit
/// and a credit column.
/// </summary>
public class GetCenterTransactionsResponseExcelMoel
{
    public string CreateDate { get; set; }
    public string AccountDocumentRegisterDate { get; set; }
    public int? AccountDocumentCustomId { get; set; }
    public string SubsidiaryAccountName { get; set; }
    public string AccountingObjectName { get; set; }
    public string Description { get; set; }
    public long DebtAmount { get; set; }
    public long CredAmount { get; set; }
    public long Balance { get; set; }
}
