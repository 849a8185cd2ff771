/*
 * Request of a multi-file upload tied by UUID to one prescribed service, with a description, a
 * document type code and file names. The response carries no fields.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesUploadMultipleDto
{
    public class Request
    {
        public string[] MultipartFile { get; set; }
        public FileDetailModelDto FileDetailModel { get; set; }
    }

    public class FileDetailModelDto
    {
        public string PrescribeServiceUuid { get; set; }
        public string Description { get; set; }
        public int DocumentTypeCode { get; set; }
        public string[] FileName { get; set; }
    }

    public class Response
    {
    }
}
