namespace VelraNo.Application.DTOs.Requests.Laboratory;

/// <summary>
/// What the labels of one laboratory reception print: the reception's header and, per test group,
/// the labels of its tests.
/// </summary>
public class GetReceptionLabelResponse
{
    public ReceptionLabelInfoResponse Info { get; set; }
    public List<ReceptionLabelResponse> LabelGroups { get; set; }
}

public class ReceptionLabelInfoResponse
{
    public string DoctorFullName { get; set; }
    public int? ReceptionCustomId { get; set; }
    public DateTime ReceptionDate { get; set; }
    public PatientDto Patient { get; set; }

    public class PatientDto
    {
        public string FullName { get; set; }
        public int? Age { get; set; }
        public string Gender { get; set; }
        public string NationalCode { get; set; }
    }
}

/// <summary>
/// One test group and the labels of its tests.
/// </summary>
public class ReceptionLabelResponse
{
    public string Name { get; set; }
    public List<string> Labels { get; set; }
}
