namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatGetPrescriptionByPrintCodeResponse
{
    /// <summary>
    /// Has no initializer, so a reply without this field leaves it null, not empty.
    /// </summary>
    public List<SubscriptionInfo> subscriptionInfos { get; set; }
}

public class SubscriptionInfo
{
    public string checkCode { get; set; }
    public string serviceNationalNumber { get; set; }
    public string serviceFullName { get; set; }
    public string description { get; set; }
    public string consumption { get; set; }
    /// <summary>
    /// A nullable int, so a missing number of periods stays null rather than 0.
    /// </summary>
    public int? numberOfPeriod { get; set; }
    public string consumptionInstruction { get; set; }
}
