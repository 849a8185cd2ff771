namespace VelraNo.Application.DTOs.Responses.Bank;

/// <summary>
/// The Bank's own columns, as BankForResponse holds them, with the account's card terminals.
/// </summary>
public class ReceptionBankForResponse : BankForResponse
{
    public List<GetPosDeviceResponse> PosDevices { get; set; }
}
