/*
 * Lists the reception ids to send tax invoices for. The list starts empty.
 */
namespace VelraNo.Application.DTOs.Requests.WareHouseTransfer;

public class SendTaxInvoiceRequest
{
    public List<int> ReceptionIds { get; set; } = [];
}
