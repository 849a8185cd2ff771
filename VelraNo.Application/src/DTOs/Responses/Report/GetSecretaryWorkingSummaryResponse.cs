namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// A user's receptions in a period: how many they made and revoked, and what they received per bank.
/// </summary>
public class GetSecretaryWorkingSummaryResponse
{
    public int ReceptionCount { get; set; }
    public int RevokedReceptionCount { get; set; }
    public List<BankAmountResponse> ReceivedAmount { get; set; }
}

public class BankAmountResponse
{
    public string BankName { get; set; }
    public long TotalReceivedAmount { get; set; }
}
