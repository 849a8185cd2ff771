namespace VelraNo.Application.DTOs.Requests.Reception;

public class UpdateIsVisitedStatusDto
{
    public List<BankTransactionReceptionId> ReceptionIds { get; set; }
}
