/*
 * Order save request holding prescribed laboratory and drug lists for a patient, with a required
 * SamadCode and session strings; each list item is a SalamatOrderInfoDto.
 */
using System.ComponentModel.DataAnnotations;


namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class SaveSalamatOrderDto
{
    public List<SalamatOrderInfoDto> PrescribedLaboratories { get; set; }
    public List<SalamatOrderInfoDto> PrescribedDrugs { get; set; }
    public int PatientId { get; set; }
    [Required] public string SamadCode { get; set; }
    public string PatientSession { get; set; }
    public string DoctorSession { get; set; }

    public string ReferenceDescription { get; set; }
}

public class SalamatOrderInfoDto
{
    public int ReceptionId { get; set; }
    public int Count { get; set; }
    public string Title { get; set; }
    public string NationalNumber { get; set; }
    public string ServiceType { get; set; }
    /// <summary>
    /// Fixed at 1 for every item; with no setter, incoming serialized data cannot change it.
    /// </summary>
    public int Type => 1;
    public string CheckCode { get; set; }
    public string Description { get; set; }
    public string ActiveFrom { get; set; }
    public int TypeId { get; set; }
}
