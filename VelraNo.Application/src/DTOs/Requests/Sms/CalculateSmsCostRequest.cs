/*
 * Request and result of an SMS cost calculation. The text, target mobiles and sending line go in.
 * Back come the page count, the mobiles split into valid, invalid and duplicate, the cost per page
 * and the total.
 */
namespace VelraNo.Application.DTOs.Requests.Sms;

public class CalculateSmsCostRequest
{
    public string Text { get; set; }
    public string[] Mobiles { get; set; }
    public string LineNumber { get; set; } = "500099999";
}

public class CalculateSmsCostResponse
{
    public int TotalPages { get; set; }
    /// <summary>
    /// The mobile lists start as empty arrays rather than null.
    /// </summary>
    public IEnumerable<string> ValidMobiles { get; set; } = Array.Empty<string>();
    public IEnumerable<string> InvalidMobiles { get; set; } = Array.Empty<string>();
    public IEnumerable<string> DuplicateMobiles { get; set; } = Array.Empty<string>();
    public long UnitPageCost { get; set; }
    public long TotalCost { get; set; }
}
