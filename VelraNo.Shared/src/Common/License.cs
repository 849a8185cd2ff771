/*
 * Two base URL settings, grouped as the License part of Setting.
 */
namespace VelraNo.Shared.Common;

public class License
{
    public string BaseUrl1 { get; set; }
    public string BaseUrl2 { get; set; }
}
