namespace VelraNo.Application.DTOs.Responses.Reception;

public class SubmitReceptionResponse
{
    public int ReceptionId { get; set; }
    public string WareHousesReachedOrderLimit { get; set; }
    public string MaterialsWillExpireSoon { get; set; }
    public int CustomId { get; set; }
    public string MustBeApproved { get; set; }
}
