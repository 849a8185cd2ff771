namespace VelraNo.Application.DTOs.Responses.AccountingCheck;

public class AccountingCheckType
{
}
