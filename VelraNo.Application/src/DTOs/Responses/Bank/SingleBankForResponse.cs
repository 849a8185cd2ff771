namespace VelraNo.Application.DTOs.Responses.Bank;

/// <summary>
/// The Bank's own columns, as BankForResponse holds them.
/// </summary>
public class SingleBankForResponse : BankForResponse;
