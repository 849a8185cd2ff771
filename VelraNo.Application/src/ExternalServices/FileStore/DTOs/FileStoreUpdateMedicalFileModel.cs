/*
 * Request that pairs an existing file Id with the uploaded IFormFile replacing it.
 */
using Microsoft.AspNetCore.Http;

namespace VelraNo.Application.ExternalServices.FileStore.DTOs;
public record FileStoreUpdateMedicalFileModel
{
    public record Request(int Id, IFormFile File);
}
