/*
 * Maps an authorized PUT route that replaces a medical file. The id and the uploaded file are
 * bound from the form into Request and passed to IMedicalFileService.UpdateAsync, and a fixed
 * success message is returned.
 */
using FileStore.API.Shared.Common;
using FileStore.API.Shared.Infra.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.Extensions.Configuration;

namespace FileStore.API.Features.MedicalFile.Endpoints;

public static class UpdateMedicalFile
{
    /// <summary>
    /// Id is bound from the form, not the route, and nothing here compares it with the {id}
    /// segment.
    /// </summary>
    public record Request(int Id, IFormFile File);

    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapPut("/api/FileStore/MedicalFile/{id:int}",
                    async (IMedicalFileService service, [FromForm] Request request, CancellationToken cancellationToken) =>
                    {
                        if (request is null)
                        {
                            return BadRequest("request cannot be null");
                        }
                        await service.UpdateAsync(request, cancellationToken);

                        return Ok("با موفقیت ویرایش گردید");
                    })
                .RequireAuthorization()
                .DisableAntiforgery();
        }
    }
}
