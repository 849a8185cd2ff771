/*
 * Maps an authorized GET that returns Base64 file contents for a set of ids in the caller's
 * center, wrapped in paging metadata.
 */
using FileStore.API.Shared.Common;
using FileStore.API.Shared.Models;
using Microsoft.AspNetCore.Mvc;

namespace FileStore.API.Features.MedicalFile.Endpoints;

public static class GetMedicalFile
{
    public record Request
    {
        int _pageSize = 50;
        public int PageSize
        {
            get => _pageSize;
            // Out-of-range sizes fall back to the maximum: 0 or 80 becomes 50, while 20 stays 20,
            // so the service never divides by zero.
            set => _pageSize = (value > 50 || value <= 0) ? 50 : value;
        }
        public int[] Ids { get; set; }
        public int Page { get; set; }
    }
    public record Response(int Id,  string File);
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app) =>
            app.MapGet("/api/FileStore/MedicalFile", async (
                IMedicalFileService service,
                [AsParameters] Request request,
                [FromQuery] string? id = null,
                CancellationToken cancellationToken = default) =>
            {
                // A comma-separated id query value such as "3,7" replaces any bound Ids; a
                // non-numeric entry like "3,a" makes int.Parse throw FormatException.
                if(!string.IsNullOrEmpty(id))
                    request.Ids=id.Split(",").Select(int.Parse).ToArray();
         


                var response = await service.GetAsync(request, cancellationToken);
                return Ok(response);


            }).RequireAuthorization();
    }
}
