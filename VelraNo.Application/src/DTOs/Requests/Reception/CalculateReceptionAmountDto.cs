namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A reception with its services and rental devices, as priced before it is saved.
/// </summary>
public class CalculateReceptionAmountDto
{
    public ReceptionDto ReceptionInfo { get; set; }
    public List<ReceptionServiceDto> DoneServices { get; set; }
    public List<ReceptionRentalDeviceDto> RentalDevices { get; set; }
}
