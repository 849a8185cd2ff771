/*
 * One rate-limit rule: at most Limit requests to Endpoint per Period.
 */
namespace VelraNo.Shared.Common;

public class GeneralRule
{
    public string Endpoint { get; set; }
    public string Period { get; set; }
    public int Limit { get; set; }
}
