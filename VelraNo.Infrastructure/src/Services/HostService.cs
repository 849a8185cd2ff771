using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The address the links sent to patients start with (reports, galleries, prepayments, uploaded
/// files): Setting.HostAddress, or the address of the current request when none is configured.
/// It never ends with a slash, since callers append paths that start with one.
/// </summary>
public class HostService(IOptions<AppConfiguration> options, IHttpContextAccessor httpContextAccessor) : IHostService, IScopedDependency
{
    public string GetHostAddress()
    {
        var address = options.Value.Setting?.HostAddress;
        if (string.IsNullOrWhiteSpace(address) && httpContextAccessor.HttpContext?.Request is { } request)
            address = $"{request.Scheme}://{request.Host}{request.PathBase}";
        return address?.TrimEnd('/');
    }
}
