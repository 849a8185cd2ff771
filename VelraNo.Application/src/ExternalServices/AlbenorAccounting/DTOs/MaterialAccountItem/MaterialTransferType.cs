namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialAccountItem;

/// <summary>
/// The kind of a material movement row of an invoice on the accounting server.
/// </summary>
public enum MaterialTransferType
{
    Invoice = 1,
    InvoiceReturn = 2,
    Income = 3,
    MovementFinalOnInAccounting = 4
}
