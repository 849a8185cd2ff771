namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class AccountingGetAccountingObjectBalanceModel
{
    #region Request

    /// <summary>
    /// AccountingObjectId is zero until set.
    /// </summary>
    public record Request : BaseAlbenorAccountingRequest
    {
        /// <summary>
        /// شناسه حساب معین
        /// </summary>
        public int AccountingObjectId { get; set; }
    }

    #endregion

    #region Response

    /// <summary>
    /// Balance is a whole number held in a long.
    /// </summary>
    public record Response
    {
        /// <summary>
        /// مانده حساب معین
        /// </summary>
        public long Balance { get; set; }
    }

    #endregion
}
