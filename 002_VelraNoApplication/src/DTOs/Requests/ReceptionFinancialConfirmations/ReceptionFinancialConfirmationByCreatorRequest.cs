namespace VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;

public class ReceptionFinancialConfirmationByCreatorRequest
{
    public DateOnly ForDate { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.Bank> Banks { get; set; }
    public ICollection<global::VelraNo.Domain.Entities.Reception> Receptions { get; set; }
}
