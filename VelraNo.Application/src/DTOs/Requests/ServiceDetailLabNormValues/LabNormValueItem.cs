/*
 * One normal value of a lab result: a label by name or id, an operator with a single value or a
 * min and max, an age given the same way as Min, Max or Value, an optional gender and free text.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailLabNormValues;

public class LabNormValueItem
{
    public string LabelName { get; set; }
    public int? LabelId { get; set; }
    public LabNormalValueOperator? Operator { get; set; }
    public decimal? Value { get; set; }
    public decimal? MinValue { get; set; }
    public decimal? MaxValue { get; set; }
    public AgeModel Age { get; set; }
    public Gender? Gender { get; set; }
    public string Text { get; set; }

    public class AgeModel
    {
        public int? Min { get; set; }
        public int? Max { get; set; }
        public int? Value { get; set; }
    }
}
