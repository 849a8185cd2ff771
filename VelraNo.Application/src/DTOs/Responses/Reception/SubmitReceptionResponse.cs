/*
 * Carries the result of submitting a reception: its ids, warehouse and expiry alerts, and whether
 * approval is needed.
 */
namespace VelraNo.Application.DTOs.Responses.Reception;

public class SubmitReceptionResponse
{
    public int ReceptionId { get; set; }
    public List<int> WareHousesReachedOrderLimit { get; set; }
    public IEnumerable<int> MaterialsWillExpireSoon { get; set; }
    public int CustomId { get; set; }
    public bool MustBeApproved { get; set; }
}
