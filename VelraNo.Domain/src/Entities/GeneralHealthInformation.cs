/*
 * One recorded answer to a GeneralHealthInfoAttribute, linked by nullable ids to a patient, a done
 * service or a category. The answer is held in Checked, in Text of up to 1000 characters, or in
 * single or multiple selected option ids.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities;

public class GeneralHealthInformation : BaseCenterEntity
{
    public int? GeneralHealthInfoCategoryId { get; set; }
    /// <summary>
    /// DoneServiceId and PatientId are nullable, so the DoneService and Patient navigations can be
    /// null despite default!.
    /// </summary>
    public int? DoneServiceId { get; set; }
    public int? PatientId { get; set; }

    [ForeignKey(nameof(Attribute))]
    public int AttributeId { get; set; }
    public bool Checked { get; set; }

    [MaxLength(1000)]
    public string? Text { get; set; }

    #region Relations

    public int? SelectedOptionId { get; set; }

    public int[]? MultipleSelectedOptionIds { get; set; }

    public GeneralHealthInfoCategory? GeneralHealthInfoCategory { get; set; }
    public GeneralHealthInfoAttribute Attribute { get; set; } = default!;
    public Patient Patient { get; set; } = default!;
    public DoneService DoneService { get; set; } = default!;
    #endregion
}
