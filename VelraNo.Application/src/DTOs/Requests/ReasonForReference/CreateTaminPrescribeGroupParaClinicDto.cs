namespace VelraNo.Application.DTOs.Requests.ReasonForReference;

public class CreateTaminPrescribeGroupParaClinicDto
{
    public int DoctorId { get; set; }
    public int? PrescribeGroupId { get; set; }
    public List<TaminParaClinicRepoDto> Paraclinics { get; set; }
    public int? ReasonForReferenceId { get; set; }

    /// <summary>
    /// The ids of the para-clinic items already in the repository (those sent with an Id).
    /// </summary>
    public List<int> GetTaminParaclinicList()
    {
        return Paraclinics?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList() ?? [];
    }

    /// <summary>
    /// The doctor's own items, sent without an Id, to be added to the repository.
    /// </summary>
    public List<TaminParaClinicRepoDto> GetDoctorTaminParaclinic()
    {
        return Paraclinics?.Where(x => !x.Id.HasValue).ToList() ?? [];
    }
}
