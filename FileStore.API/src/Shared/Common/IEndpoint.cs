/*
 * Contract for classes that register their own routes on the route builder.
 */
using Microsoft.AspNetCore.Routing;

namespace FileStore.API.Shared.Common;

public interface IEndpoint
{
    void MapEndpoint(IEndpointRouteBuilder app);
}
