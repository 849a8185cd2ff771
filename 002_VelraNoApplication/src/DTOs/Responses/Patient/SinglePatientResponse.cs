using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;

namespace VelraNo.Application.DTOs.Responses.Patient;

public class SinglePatientResponse
{
    public int Id { get; set; }
    public string NationalCode { get; set; }
    public int CustomId { get; set; }
    public string ArchiveCode { get; set; }
    public int? GroupId { get; set; }
    public List<GeneralHealthInfoBodyFullDataResponse> GeneralHealthInfo { get; set; }
}
