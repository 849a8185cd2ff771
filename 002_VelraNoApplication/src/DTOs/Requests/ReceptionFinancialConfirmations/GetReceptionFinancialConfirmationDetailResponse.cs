namespace VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;

public class GetReceptionFinancialConfirmationDetailResponse
{
}
