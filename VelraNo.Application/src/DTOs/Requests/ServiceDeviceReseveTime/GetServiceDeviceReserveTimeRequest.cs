namespace VelraNo.Application.DTOs.Requests.ServiceDeviceReseveTime;

/// <summary>
/// One page of the device bookings: SortExpression names a column ("Date desc"), Page counts from 1.
/// </summary>
public class GetServiceDeviceReserveTimeRequest
{
    public string SortExpression { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
}
