namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetReceptionDetailResponse
{
    public List<TextLaboratoryDto> TextLaboratories { get; set; } = [];
    public VitalSignDto VitalSign { get; set; }
    public List<PrescribeDrugDto> PrescribeDrugs { get; set; } = [];
    public List<PrescribeLabDto> PrescribeLabs { get; set; } = [];

    public class PrescribeDrugDto
    {
        public string Name { get; set; }
    }

    public class PrescribeLabDto
    {
        public string Name { get; set; }
    }

    public class TextLaboratoryDto
    {
        public string Title { get; set; }
        public Dictionary<string, string> Values { get; set; }
    }

    public class VitalSignDto
    {
    }
}
