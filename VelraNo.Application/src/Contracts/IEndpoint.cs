/*
 * Lets a type register its own routes on an endpoint route builder.
 */
using Microsoft.AspNetCore.Routing;

namespace VelraNo.Application.Contracts;

public interface IEndpoint
{
    void MapEndpoint(IEndpointRouteBuilder app);
}
