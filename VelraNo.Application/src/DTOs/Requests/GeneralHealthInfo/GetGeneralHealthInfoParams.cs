/*
 * Query filters for loading health-history answers by patient, done service or category; each one
 * is optional.
 */
namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfo;

public class GetGeneralHealthInfoParams
{
    public int? PatientId { get; set; }
    public int? DoneServiceId { get; set; }
    public int? CategoryId { get; set; }
}
