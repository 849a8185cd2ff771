/*
 * Holds a bill-view flag and a bill type string as plain properties.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatBillCheckSendResponse
{
    public bool isBillView { get; set; }
    public string billType { get; set; }
}
