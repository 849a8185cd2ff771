/*
 * Maps an authorized DELETE by integer id that removes the file only within the caller's center
 * and returns the same fixed message whether or not a row matched.
 */
using FileStore.API.Shared.Common;

namespace FileStore.API.Features.MedicalFile.Endpoints;

public static class DeleteMedicalFile
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app) =>
            app.MapDelete("/api/FileStore/MedicalFile/{id:int}", async (
                IMedicalFileService service,
                int id,
                CancellationToken cancellationToken) =>
            {
                await service.DeleteAsync(id, cancellationToken);

                return Ok("با موفقیت حذف گردید");
            }).RequireAuthorization();
    }

}
