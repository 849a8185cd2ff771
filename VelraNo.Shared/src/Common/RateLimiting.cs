/*
 * Rate-limiting options: on/off switches, a status code for rejected requests, and the list of
 * per-endpoint rules.
 */
using System.Collections.Generic;

namespace VelraNo.Shared.Common;

public class RateLimiting
{
    public bool EnableEndpointRateLimiting { get; set; }
    public bool StackBlockedRequests { get; set; }
    public int HttpStatusCode { get; set; }
    public List<GeneralRule> GeneralRules { get; set; }
}
