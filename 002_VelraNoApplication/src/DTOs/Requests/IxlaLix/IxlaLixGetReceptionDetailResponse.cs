namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetReceptionDetailResponse
{
    public string TextLaboratories { get; set; }
    public string VitalSign { get; set; }
    public string PrescribeDrugs { get; set; }
    public string PrescribeLabs { get; set; }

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
        public int[] Values { get; set; }
    }

    public class VitalSignDto
    {
    }
}
