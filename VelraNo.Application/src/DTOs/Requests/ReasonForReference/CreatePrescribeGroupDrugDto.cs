using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Application.DTOs.Requests.ReasonForReference;

public class CreatePrescribeGroupDrugDto
{
    public int? PrescribeGroupId { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public int DoctorId { get; set; }
    public List<SalamatDrugRepoDto> Drugs { get; set; }

    /// <summary>
    /// The ids of the drugs already in the repository (those sent with an Id).
    /// </summary>
    public List<int> GetSalamatDrugList()
    {
        return Drugs?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList() ?? [];
    }

    /// <summary>
    /// The drugs sent without an Id, to be added to the repository.
    /// </summary>
    public List<SalamatDrugRepoDto> GetListSalamatDrugDto()
    {
        return Drugs?.Where(x => !x.Id.HasValue).ToList() ?? [];
    }
}
