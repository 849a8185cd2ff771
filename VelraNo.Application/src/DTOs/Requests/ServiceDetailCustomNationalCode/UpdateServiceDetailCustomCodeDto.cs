/*
 * The add fields plus the Id of the custom code to change.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode;

public class UpdateServiceDetailCustomCodeDto : AddServiceDetailCustomCodeDto
{
    public int Id { get; set; }
}
