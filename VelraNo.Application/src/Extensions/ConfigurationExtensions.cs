using Microsoft.Extensions.Configuration;
using VelraNo.Shared.Common;

namespace VelraNo.Application.Extensions;

public static class ConfigurationExtensions
{
    /// <summary>
    /// Binds the whole configuration to AppConfiguration; sections that are missing stay null.
    /// </summary>
    public static AppConfiguration GetAppConfiguration(this IConfiguration configuration)
    {
        return configuration.Get<AppConfiguration>();
    }
}
