/*
 * Input for creating a named prescribe group that holds drugs and both Salamat and Tamin
 * para-clinic items in one request.
 */
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;

namespace VelraNo.Application.DTOs.Requests.PrescribeGroup;

public class CreatePrescribeGroupDto
{
    /// <summary>
    /// MaxLength limits Name to 100 characters when validation runs.
    /// </summary>
    [MaxLength(100)]
    public string Name { get; set; }
    public List<SalamatDrugRepoDto> Drugs { get; set; }
    public List<SalamatParaClinicRepoDto> SalamatParaclinics { get; set; }
    public List<TaminParaClinicRepoDto> TaminParaclinics { get; set; }
}
