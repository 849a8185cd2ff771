/*
 * Plain outer class only scopes Request, a record extending the base request with one int Id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class AccountingDeleteInstallmentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        /// <summary>
        ///     شناسه قسط
        /// </summary>
        public int Id { get; set; }
    }
}
