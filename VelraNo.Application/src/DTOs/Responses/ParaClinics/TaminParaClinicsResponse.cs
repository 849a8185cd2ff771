/*
 * Carries one Tamin paraclinic service; SrvId is the service's text id, separate from the numeric
 * Id.
 */
namespace VelraNo.Application.DTOs.Responses.ParaClinics;

public class TaminParaClinicsResponse
{
    public int Id { get; set; }
    public string SrvId { get; set; }
    public string SrvType { get; set; }
    public string SrvCode { get; set; }
    public string SrvName { get; set; }
    public string WsSrvCode { get; set; }
}
