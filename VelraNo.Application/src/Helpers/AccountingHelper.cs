using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Helpers;

/// <summary>
/// The built-in ledger defaults of the accounting server's standard chart, used where a center has
/// not mapped an action to a subsidiary account in its AccountDocumentCodingSettings, and the lines
/// of a receipt or payment document.
/// </summary>
public static class AccountingHelper
{
    /// <summary>
    /// The standard chart opens one subsidiary account per accounting action, numbered by the
    /// action's stored value, so the default account of an action is that number.
    /// </summary>
    public static int GetDefaultActionSubId(AccountingAction action) => (int)action;

    /// <summary>
    /// The subsidiary account a new accounting object of the given kind is opened under: the
    /// account of the action its entries are posted with (patients their balance, assistants
    /// their payable, banks cash and bank, costs the cost payment, insurances their share);
    /// doctors, secretaries, employees and other parties are partners of the center.
    /// </summary>
    public static int GetAccountingObjectDefaultSubsidiaryId(AccountingObjectType type) => GetDefaultActionSubId(type switch
    {
        AccountingObjectType.Patient => AccountingAction.PatientBalance,
        AccountingObjectType.Assistant => AccountingAction.AssistantPayable,
        AccountingObjectType.Insurance => AccountingAction.InsuranceShare,
        AccountingObjectType.SupplementInsurance => AccountingAction.SupplementaryInsuranceTransactions,
        AccountingObjectType.Bank => AccountingAction.CashBankAction,
        AccountingObjectType.AdministrativeCost => AccountingAction.AdministrativeCostPaymentAccountingObject,
        _ => AccountingAction.Partner
    });

    /// <summary>
    /// One line of a receipt or payment document: what it posts to (requestEntityType 1 a
    /// subsidiary account, 2 an accounting object), which one (subType), the side (transactionType
    /// 1 debtor, 2 creditor) and, for an accounting object, the subsidiary account it posts under.
    /// </summary>
    public static AccountingAddReceiptAndPaymentModel.Request.DescriptionItem CreateDescription(int requestEntityType, int? subType,
        int transactionType, int? subTransactionType = null) => new()
    {
        RequestEntityType = requestEntityType,
        SubType = subType,
        TransactionType = transactionType,
        SubTransactionType = subTransactionType
    };
}
