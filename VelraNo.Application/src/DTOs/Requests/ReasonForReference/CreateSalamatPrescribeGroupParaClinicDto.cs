namespace VelraNo.Application.DTOs.Requests.ReasonForReference;

public class CreateSalamatPrescribeGroupParaClinicDto
{
    public int DoctorId { get; set; }
    public int? PrescribeGroupId { get; set; }
    public List<SalamatParaClinicRepoDto> Paraclinics { get; set; }
    public int? ReasonForReferenceId { get; set; }

    /// <summary>
    /// The ids of the para-clinic items already in the repository (those sent with an Id).
    /// </summary>
    public List<int> GetSalamatParaclinicList()
    {
        return Paraclinics?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList() ?? [];
    }

    /// <summary>
    /// The doctor's own items, sent without an Id, to be added to the repository.
    /// </summary>
    public List<SalamatParaClinicRepoDto> GetDoctorSalamatParaclinic()
    {
        return Paraclinics?.Where(x => !x.Id.HasValue).ToList() ?? [];
    }
}
