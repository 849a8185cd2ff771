/*
 * Root settings object; each property holds one nested section of the application's configuration
 * tree.
 */
namespace VelraNo.Shared.Common;

public class AppConfiguration
{
    public ConnectionStrings ConnectionStrings { get; set; }
    public string AllowedHosts { get; set; }
    public RateLimiting RateLimiting { get; set; }
    public Setting Setting { get; set; }
    public EvraFen EvraFen { get; set; }
}
