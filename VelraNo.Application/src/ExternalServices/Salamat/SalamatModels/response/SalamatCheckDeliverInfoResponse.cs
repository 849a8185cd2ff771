/*
 * The root, SalamatCheckDeliverInfoResponse, carries permission flags, a message block and a
 * PriceInfo. PriceInfo in turn holds a TariffInfo and a Calculated result beside its own result
 * code and message. maxCoveredCount appears on the root, on PriceInfo and on TariffInfo as three
 * separate fields with no link between them. All amounts are int, so a value outside int range
 * cannot be held.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

/// <summary>
/// Declared at namespace level, so an unqualified SnackMessage or Message anywhere in this
/// namespace means these types, not the ones nested in SalamatAddPhysicianResponse.
/// </summary>
public class SnackMessage
{
    public string text { get; set; }
    public string type { get; set; }
}

public class Message
{
    public List<SnackMessage> snackMessage { get; set; }
    public List<object> infoMessage { get; set; }
}

public class TariffInfo
{
    public string serviceNN { get; set; }
    public bool hasHash { get; set; }
    public string ownershiptype { get; set; }
    public int ownership { get; set; }
    public int maxCoveredCount { get; set; }
    public int orgShare { get; set; }
    /// <summary>
    /// The zarib fields are strings, while kFani, kHerfeyie and kBihooshi are int, so any
    /// arithmetic on the zarib values needs parsing first.
    /// </summary>
    public string zaribKFani { get; set; }
    public string zaribKHerfeyie { get; set; }
    public string zaribKBihooshi { get; set; }
    public int kHerfeyie { get; set; }
    public int kFani { get; set; }
    public int kBihooshi { get; set; }
    public int herfeyieIncreasePercent { get; set; }
    public int kIHIOHerfeyie { get; set; }
    public int kIHIOFani { get; set; }
    public int kIHIOBihooshi { get; set; }
    public int addBasePrice { get; set; }
    public int basePrice { get; set; }
    public int ihioBasePrice { get; set; }
}

public class Calculated
{
    public int herfeyieIncreasePercent { get; set; }
    public int total { get; set; }
    public int kFaniOrgAmount { get; set; }
    public int KHerfeyieOrgAmount { get; set; }
    public int KBihooshiOrgAmount { get; set; }
    public int addBasePrice { get; set; }
    public int orgAmount { get; set; }
    public int insuredAmount { get; set; }
    public int tariffYear { get; set; }
    public int tariffId { get; set; }
    public bool typeOf2K { get; set; }
}

public class PriceInfo
{
    public TariffInfo tariffInfo { get; set; }
    public Calculated calculated { get; set; }
    public int resultCode { get; set; }
    public string resultMessage { get; set; }
    public int maxCoveredCount { get; set; }
}

public class SalamatCheckDeliverInfoResponse
{
    public string checkCode { get; set; }
    /// <summary>
    /// hasContract is a string, not a bool, unlike the two flags that follow it.
    /// </summary>
    public string hasContract { get; set; }
    public bool isAllowed { get; set; }
    public bool shouldSendToEsalat { get; set; }
    public int maxCoveredCount { get; set; }
    public Message message { get; set; }
    public PriceInfo priceInfo { get; set; }
}
