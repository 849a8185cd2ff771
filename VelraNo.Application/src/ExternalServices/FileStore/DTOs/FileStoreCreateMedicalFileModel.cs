/*
 * Groups the request records for uploading medical files, each file carried as an IFormFile.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.FileStore.DTOs;
public record FileStoreCreateMedicalFileModel
{
    public record Request(List<RequestDetails> Files);
    public record RequestDetails(IFormFile Data);
}
