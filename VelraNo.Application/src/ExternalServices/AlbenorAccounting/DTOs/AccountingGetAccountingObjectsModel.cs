using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>
/// Request defaults leave FilterByIds and CalculateBalance false and CalculationType at Both.
/// Because these options are nullable, they can still be set to null explicitly.
/// </summary>
public record AccountingGetAccountingObjectsModel
{
    #region Request

    /// <summary>
    /// درخواست دریافت حساب معین
    /// </summary>
    public record Request : BaseAlbenorAccountingRequest
    {
        /// <summary>
        /// نام حساب معین
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// لیست شناسه حساب های معین
        /// </summary>
        public List<int>? Ids { get; set; }

        /// <summary>
        /// فیلتر بر اساس شناسه های حساب های معین
        /// </summary>
        public bool? FilterByIds { get; set; } = false;

        /// <summary>
        /// عبارت برای پیدا کردن حساب معین
        /// </summary>
        public string? ItemId { get; set; }

        /// <summary>
        /// شماره شناسایی طرف حساب
        /// </summary>
        public int? CustomId { get; set; }

        /// <summary>
        /// محاسبه مانده حساب
        /// </summary>
        public bool? CalculateBalance { get; set; } = false;

        /// <summary>
        /// نوع مانده حساب
        /// </summary>
        public CalculationTypeName? CalculationType { get; set; } =
            CalculationTypeName.Both;

        /// <summary>
        /// نوع حساب معین
        /// </summary>
        public AlbenorAccountingApiAccountingObjectType? AccountingObjectType { get; set; }

        /// <summary>
        /// شناسه حساب تفصیلی
        /// </summary>
        public int? SubsidiaryAccountId { get; set; }

        /// <summary>The kind of party the objects stand for.</summary>
        public VelraNo.Shared.AppEnums.AccountingObjectType? Type { get; set; }

        /// <summary>Only the object of this insurance, patient or supplementary insurance.</summary>
        public int? InsuranceId { get; set; }
        public int? PatientId { get; set; }
        public int? SupplementInsuranceId { get; set; }
    }

    /// <summary>
    /// نوع مانده حساب
    /// </summary>
    public enum CalculationTypeName
    {
        /// <summary>
        /// بدهکار
        /// </summary>
        Debtor = 1,

        /// <summary>
        /// بستانکار
        /// </summary>
        Creditor = 2,

        /// <summary>
        /// هردو
        /// </summary>
        Both = 3
    }

    /// <summary>
    /// نوع حساب معین
    /// </summary>
    public enum AlbenorAccountingApiAccountingObjectType
    {
        /// <summary>
        /// حساب تفصیلی شخص مشتری
        /// </summary>
        AccountingPerson = 1
    }

    #endregion

    #region Response

    /// <summary>
    /// پاسخ درخواست دریافت حساب معین
    /// </summary>
    public record Response
    {
        /// <summary>
        /// A newly built response never holds null in Name or SubsidiaryAccounts, though a setter
        /// can still assign null later.
        /// </summary>
        public Response()
        {
            Name = string.Empty;
            // An empty list stands for an account with no sub-accounts and can be iterated without
            // a null check.
            SubsidiaryAccounts = new List<SubsidiaryAccountResponse>();
        }

        /// <summary>
        /// شناسه
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// نوع حساب
        /// </summary>
        public AccountingAccountType? AccountType { get; set; }

        /// <summary>
        /// نام
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// شماره شناسایی
        /// </summary>
        public string? ItemId { get; set; }

        /// <summary>
        /// مانده
        /// </summary>
        public long? Balance { get; set; }

        /// <summary>
        /// شماره شناسایی طرف حساب
        /// </summary>
        public int? CustomId { get; set; }

        /// <summary>
        /// حساب های تفصیلی
        /// </summary>
        public List<SubsidiaryAccountResponse> SubsidiaryAccounts { get; set; }

        /// <summary>Short code and title of the object as lists show it.</summary>
        public string? Code { get; set; }
        public string? Title { get; set; }

        /// <summary>The AccountingObjectType value of the object.</summary>
        public int? Type { get; set; }
    }

    /// <summary>
    /// حساب تفصیلی
    /// </summary>
    public record SubsidiaryAccountResponse
    {
        /// <summary>
        /// Name and SubNumber start as empty strings rather than null. SubNumber is text, so any
        /// leading zeros in an account code stay as given.
        /// </summary>
        public SubsidiaryAccountResponse()
        {
            Name = string.Empty;
            SubNumber = string.Empty;
        }

        /// <summary>
        /// شناسه
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// نام
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// کد حساب
        /// </summary>
        public string SubNumber { get; set; }
    }

    #endregion
}
