namespace VelraNo.Application.DTOs.Requests.Reception;

public class GetReceptionLabelResponse
{
    public string Info { get; set; }
    public string LabelGroups { get; set; }
}
