namespace VelraNo.Application.DTOs.Requests.WareHouseTransfer;

public class SendTaxInvoiceRequest
{
    public List<BankTransactionReceptionId> ReceptionIds { get; set; }
}
