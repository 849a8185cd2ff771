/*
 * Maps an authorized POST that binds the uploaded form files into a Request, rejects a null
 * request, and hands it to the medical file service, which stores every file in one transaction
 * and returns the new ids in upload order.
 */
using FileStore.API.Shared.Common;
using Microsoft.AspNetCore.Mvc;

namespace FileStore.API.Features.MedicalFile.Endpoints;

public static class CreateMedicalFile
{
    
    public record Request(List<RequestDetails> Files);
    public record RequestDetails(IFormFile Data);
    public record Response(int Id);
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app) =>
            app.MapPost("/api/FileStore/MedicalFile", async (
                IMedicalFileService service,
                [FromForm] Request request,
                CancellationToken cancellationToken) =>
            {
                // Only a null request is caught here; a request whose Files list is null reaches
                // the service, which throws ArgumentNullException.
                if (request == null)
                    return BadRequest("request cannot be null");

                var result = await service.CreateAsync(request, cancellationToken);

                return Ok(result);
            }).RequireAuthorization().DisableAntiforgery();
    }


}
