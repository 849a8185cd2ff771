/*
 * Groups a delete request holding an integer id with an empty response.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;
public class DeletemedicalCertificateModel
{
    public record Request(
        int id
    );

        public record Response();
   
}
