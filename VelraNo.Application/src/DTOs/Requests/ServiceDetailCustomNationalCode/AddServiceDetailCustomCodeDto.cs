/*
 * Sets a custom code for one service under one insurance.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode;

public class AddServiceDetailCustomCodeDto
{
    public int InsuranceId { get; set; }
    public int ServiceDetailId { get; set; }
    public string Code { get; set; }
}
