namespace VelraNo.Application.DTOs.Requests.ServiceDetailLabNormValues;

public class LabNormValueItem
{
    public string LabelName { get; set; }
    public int? LabelId { get; set; }
    public string Operator { get; set; }
    public string Value { get; set; }
    public decimal? MinValue { get; set; }
    public decimal? MaxValue { get; set; }
    public string? Age { get; set; }
    public int Gender { get; set; }
    public string Text { get; set; }

    public class AgeModel
    {
        public int? Min { get; set; }
        public int? Max { get; set; }
        public string Value { get; set; }
    }
}
