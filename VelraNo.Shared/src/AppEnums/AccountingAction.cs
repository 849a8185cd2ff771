/*
 * Numbers the accounting events from 1 to 45 with none skipped, so any stored value in that range
 * names exactly one member.
 */
namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The accounting event a document row records; each center maps an action to a subsidiary
/// account through its AccountDocumentCodingSettings. The values are stored, so keep them stable.
/// </summary>
public enum AccountingAction
{
    /// <summary>
    /// Stored rows keep only the number, so renaming a member leaves them intact, while renumbering
    /// or reusing one changes what existing rows mean.
    /// </summary>
    PatientBalance = 1,
    ReceptionService = 2,
    InsuranceShareOfReception = 3,
    DiscountedReception = 4,
    WithdrawPosTerminalTransactionForReceptionCancellation = 5,
    WithdrawBankTransactionForReceptionCancellation = 6,
    PatientPayment = 7,
    CashBankAction = 8,
    ElectronicBankAction = 9,
    PatientCredit = 10,
    PatientDebt = 11,
    SupplementaryInsuranceTransactions = 12,
    AssistantPayable = 13,
    BankDeposit = 14,
    DebtSettlementBank = 15,
    PatientPaymentReception = 16,
    ReceptionGetOfPatient = 17,
    AccountingObjectMoneyTransfer = 18,
    AccountingObjectMoneyTransferCreditor = 19,
    AdministrativeCostPaymentAccountingObject = 20,
    AdministrativeCostPaymentBank = 21,
    BankMoneyTransfer = 22,
    BankMoneyTransferDebtor = 23,
    Asset = 24,
    TransferCashToBank = 25,
    WareHouse = 26,
    WareHouseMaterial = 27,
    WareHouseOutCome = 28,
    WareHouseOutComeTurn = 29,
    WareHouseOutGoingCost = 30,
    WareHouseTurn = 31,
    Buy = 32,
    BuyDiscount = 33,
    CashBuy = 34,
    BankWithdraw = 35,
    InsuranceShare = 36,
    Partner = 37,
    Sale = 38,
    SaleDiscount = 39,
    SaveIncomeBankDocument = 40,
    SaveCrediorDebtorDocument = 41,
    Wage_Purchase = 42,
    Sale_Insurance_Share = 43,
    Sale_Acceptance = 44,
    /// <summary>
    /// A new action takes the next free number, 46, rather than filling in or shifting an existing
    /// one.
    /// </summary>
    Sale_Pay = 45
}
