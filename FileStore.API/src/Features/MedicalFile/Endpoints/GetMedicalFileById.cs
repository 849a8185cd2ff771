/*
 * Maps an authorized GET route that loads one medical file by id through IMedicalFileService. It
 * returns the result through the base endpoint's Ok helper, or through its BadRequest helper with
 * a not-found message when the service returns null.
 */
using FileStore.API.Shared.Common;
using FileStore.API.Shared.Infra.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.Extensions.Configuration;

namespace FileStore.API.Features.MedicalFile.Endpoints;

public static class GetMedicalFileById
{
    public record Response(string File);

    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            // The {id:int} constraint keeps non-integer ids from matching this route, so the
            // handler only receives parsed integers.
            app.MapGet("/api/FileStore/MedicalFile/{id:int}",
                    async (IMedicalFileService service, int id, CancellationToken cancellationToken) =>
                    {
                        var response = await service.GetByIdAsync(id, cancellationToken);

                        return response is null
                            ? BadRequest("اطلاعات درخواستی یافت نشد")
                            : Ok(response);
                    })
                .RequireAuthorization();
        }
    }
}
