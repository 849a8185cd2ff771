namespace VelraNo.Application.DTOs.Responses.Bank;

public class ReceptionBankForResponse
{
}
