namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingDeleteCheckModel
{
    /// <summary>
    /// Value equality spans Id and every BaseAlbenorAccountingRequest member.
    /// </summary>
    public record Request : BaseAlbenorAccountingRequest
    {
        /// <summary>
        ///     شناسه چک حسابداری
        /// </summary>
        public int Id { get; set; }
    }
}
