/*
 * A lab normal-value rule. It can target a service detail, a lab kit and a label, and can be
 * narrowed by gender and age. It carries an operator, a single value, a min/max range or free
 * text.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;
using VelraNo.Shared;

namespace VelraNo.Domain.Entities.Laboratory;

public class LabNormValue : BaseCenterEntity
{
    public int? ServiceDetailId { get; set; }

    public int? LabKitId { get; set; }

    public int? LabelId { get; set; }

    public AppEnums.LabNormalValueOperator? Operator { get; set; }

    /// <summary>
    /// Value, MinValue and MaxValue are all nullable, and nothing here enforces which combination
    /// is set.
    /// </summary>
    public decimal? Value { get; set; }

    public decimal? MinValue { get; set; }

    public decimal? MaxValue { get; set; }

    public AgeModel? Age { get; set; }

    public AppEnums.Gender? Gender { get; set; }

    public ServiceDetail? ServiceDetail { get; set; }

    public LabKit? LabKit { get; set; }

    public LaboratoryNormLabel? Label { get; set; }

    [MaxLength(1000)]
    public string? Text { get; set; }

    /// <summary>
    /// [Owned] makes EF Core store Min, Max and Value as columns of the owning LabNormValue's
    /// table, not as a separate entity.
    /// </summary>
    [Owned]
    public class AgeModel
    {
        public int? Min { get; set; }
        public int? Max { get; set; }
        public int? Value { get; set; }
    }
}
