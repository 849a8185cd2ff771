/*
 * Sends reception or sale factor invoices, each batch given as an id array.
 */
namespace VelraNo.Application.Contracts.Services;

public interface ITaxService
{
    Task SendReceptionInvoicesAsync(int[] ids);
    Task SendSaleFactorInvoicesAsync(int[] ids);
}
