/*
 * Describes one billable service that also carries lab-test settings, coding fields, coefficient
 * values and many navigations to related records. Two computed properties add up the four nullable
 * coefficients and read missing ones as zero. GetNormalRangeText builds the normal-range text for
 * a test. It prefers the lab kit's normal values over the service's own, narrows them to a
 * patient's age and gender when both are known, and formats each entry by its operator. For that
 * it uses GetDisplayName for operator text and CalculateAge for the patient's age.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Laboratory;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Shared;

namespace VelraNo.Domain.Entities;

public partial class ServiceDetail : BaseCenterEntity
{
    [MaxLength(100)]
    public string? NationalCode { get; set; }

    [MaxLength(100)]
    public string? Type { get; set; }

    [MaxLength(100)]
    public string? TypeDescription { get; set; }

    public string? TypeGroup { get; set; }

    [MaxLength(100)]
    public string? Property { get; set; }

    [MaxLength(1000)]
    public string? Title { get; set; }

    public string? Description { get; set; }

    public Enums.FollowRoleEnum FollowRole { get; set; }
    public double? ProfessionalKCoefficient { get; set; }
    public double? TechnicalKCoefficient { get; set; }
    public double? AnesthesiologistKCoefficient { get; set; }
    public double? DentalKCoefficient { get; set; }

    /// <summary>
    /// Sum of the four coefficients with null read as 0; for example, Professional 2.5 and
    /// Technical 1 with the rest null give 3.5.
    /// </summary>
    public double TotalKCoefficient
    {
        get
        {
            return ProfessionalKCoefficient.GetValueOrDefault()
                   + TechnicalKCoefficient.GetValueOrDefault()
                   + AnesthesiologistKCoefficient.GetValueOrDefault()
                   + DentalKCoefficient.GetValueOrDefault();
        }
    }

    /// <summary>
    /// EF Core ties this nullable key to the ServiceDetailGroup navigation; null leaves the service
    /// without a group.
    /// </summary>
    [ForeignKey(nameof(ServiceDetailGroup))]
    public int? GroupId { get; set; }
    
    public string? SalamatNationalCode { get; set; }

    public bool? IsIntrinsicMiscellaneous { get; set; }

    public string? TaminNationalCode { get; set; }
    [MaxLength(50)]
    public string? TaminSrvCode { get; set; }
    [MaxLength(50)]
    public string? TaminWsSrvCode { get; set; }
    [MaxLength(50)]
    public string? TaminParGrpCode { get; set; }

    /// <summary>
    /// موقعیت دندان
    /// </summary>
    public AppEnums.ToothLocation? ToothLocation { get; set; }

    /// <summary>
    /// وضعیت دندان
    /// </summary>
    public AppEnums.DentalStatusType? DentalStatus { get; set; }

    /// <summary>
    /// نوع وضعیت
    /// </summary>
    public AppEnums.ServiceDetailResultType? ResultType { get; set; }

    public int? ServiceTypeSpecializedId { get; set; }


    /// <summary>
    /// True when the same four-coefficient sum is above zero, so a service whose coefficients are
    /// all null or zero gives false.
    /// </summary>
    public bool IsKService
    {
        get
        {
            return ProfessionalKCoefficient.GetValueOrDefault()
                   + TechnicalKCoefficient.GetValueOrDefault()
                   + AnesthesiologistKCoefficient.GetValueOrDefault()
                   + DentalKCoefficient.GetValueOrDefault() > 0;
        }
    }

    public int? UnitId { get; set; }
    /// <summary>
    /// MinNormalValue and MaxNormalValue are stored here, but GetNormalRangeText does not read
    /// them; it works from LabNormalValue entries instead.
    /// </summary>
    public decimal MinNormalValue { get; set; }
    public decimal MaxNormalValue { get; set; }
    public int TurnaroundTimeInHours { get; set; }
    public bool HasTrendChart { get; set; }
    public ServiceDetailUnit? Unit { get; set; }

    [MaxLength(500)] 
    public string? Label { get; set; }
    
    public bool IsDifferential { get; set; }

    /// <summary>
    /// ParentId with Parent and Child forms a tree of services, and a null ParentId marks a
    /// top-level service.
    /// </summary>
    [ForeignKey(nameof(Parent))]
    public int? ParentId { get; set; }

    public int? ServiceDetailLabelId { get; set; }
    
    /// <summary>
    /// Nullable key tied by name to the ServiceDetailClassification navigation.
    /// </summary>
    [ForeignKey(nameof(ServiceDetailClassification))]
    public int? ClassificationId { get; set; }
    public int PrintOrder { get; set; }
    
    [ForeignKey(nameof(DefaultResult))]
    public int? DefaultResultId { get; set; }
    
    /// <summary>
    /// The four lab display flags all start false. The last one is negated, so its false value
    /// means the service is not excluded from label printing.
    /// </summary>
    public bool ShowInLabWorkList { get; set; } = false;
    public bool ShowInLabReport { get; set; } = false;
    public bool ShowInLabReception { get; set; } = false;
    public bool DoNotShowInPrintLabLabel { get; set; } = false;
    
    
    public TaxInfoModel? TaxInfo { get; set; }
    public ServiceDetailClassification? ServiceDetailClassification { get; set; }
    public int? LabKitId { get; set; }
    public LabKit? LabKit { get; set; }
    public ServiceDetailLabel? ServiceDetailLabel { get; set; }
    public DayOfWeek[]? DeliveryDays { get; set; }
    public ServiceDetailFormula? Formula { get; set; }

    public List<ServiceDetail>? Child { get; set; }
    public ServiceDetail? Parent { get; set; }
    /// <summary>
    /// Initialized to a new owned object, so SepasInfo is non-null on a newly created service.
    /// </summary>
    public ServiceDetailSepasInfo SepasInfo { get; set; } = new ServiceDetailSepasInfo();
    
    public virtual ICollection<CenterServiceMaterial>? CenterServiceMaterials { get; set; }
    public virtual ICollection<CenterServiceDetail>? CenterServiceDetails { get; set; }
    public ServiceDetailGroup? ServiceDetailGroup { get; set; }
    public ICollection<ServiceDetailCustomId>? ServiceDetailCustomIds { get; set; }
    public ICollection<CenterTariffService>? CenterTariffServices { get; set; }
    public ICollection<DoctorNotAllowedCenterService>? DoctorNotAllowedCenterServices { get; set; }
    public ICollection<DoctorCenterService>? DoctorCenterServices { get; set; }
    public ICollection<AssistantCenterService>? AssistantCenterServices { get; set; }
    public ICollection<DoctorReserveTime>? DoctorReserveTimes { get; set; }
    public ICollection<ServiceDetailStep>? Steps { get; set; }
    public ICollection<LabNormValue>? LabNormalValues { get; set; }
    public ICollection<CustomWorkListService>? CustomWorkListServices { get; set; }
    public ServiceResult? DefaultResult { get; set; }
    public ICollection<SupplementaryInsuranceContractService>? SupplementContractServices { get; set; }
    
    #region Methods

    /// <summary>
    /// True when both ClinicId and OfficeId from the base entity are null, so no clinic or office
    /// owns this record.
    /// </summary>
    public bool IsReadOnly()
    {
        return ClinicId is null && OfficeId is null;
    }

    /// <summary>
    /// Prefers Label when it has non-whitespace text and otherwise falls back to Title.
    /// </summary>
    public string GetName()
    {
        if (string.IsNullOrWhiteSpace(Label))
        {
            return Title;
        }

        return Label;
    }

    /// <summary>
    /// Returns either a single free-text entry or a " | "-joined list of "label : value" pairs.
    /// When user is null, or lacks a birth date or gender, no age or gender filtering happens.
    /// </summary>
    public string GetNormalRangeText(User? user)
    {
        // Kit values win whenever the kit has at least one. The service's own list is used only
        // when there is no kit, or the kit's list is null or empty.
        var selectedNormalValues = LabKit?.LabNormalValues?.Any() == true 
            ? LabKit.LabNormalValues 
            : LabNormalValues;
            
        // A null or empty selection gives an empty string rather than an exception.
        if (selectedNormalValues?.Any() != true)
            return string.Empty;

        // Free text overrides everything: the first entry with non-blank Text is returned alone,
        // before any age or gender filtering or sorting.
        var properNormalValueLabel = selectedNormalValues
            .FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Text));
            
        if (properNormalValueLabel != null)
            return properNormalValueLabel.Text;
            
        // Filtering needs both birth date and gender; with only one of them known, all selected
        // entries are kept.
        bool canFilterByAge = user?.BirthDate.HasValue == true;
        bool canFilterByGender = user?.Gender.HasValue == true;
        
        var filteredNormalValues = selectedNormalValues.ToList();
        
        if (canFilterByAge && canFilterByGender)
        {
            var age = CalculateAge(user!.BirthDate!.Value);
            var gender = user.Gender;
            
            // An entry matches when its gender is unset or equal to the patient's, and its age
            // rule passes. The age rule passes when it is unset, or the age lies within Min..Max
            // with missing bounds open. If neither bound is set, it passes when Age.Value is null
            // or equals the age. For age 30, an entry with Min 18 and no Max is kept, and one with
            // Min 40 is dropped.
            filteredNormalValues = selectedNormalValues
                .Where(x => 
                    (!x.Gender.HasValue || x.Gender == gender) && 
                    (x.Age is null || 
                     (x.Age.Min is not null || x.Age.Max is not null
                      ? age >= (x.Age.Min ?? int.MinValue) && age <= (x.Age.Max ?? int.MaxValue)
                      : x.Age.Value is null || age == x.Age.Value)))
                .ToList();
        }
        
        var results = new List<string>();
        
        // Entries are sorted by label title with the default string comparer, so entries without a
        // title come first, though they are skipped below.
        foreach (var normalValue in filteredNormalValues.OrderBy(x => x.Label?.Title))
        {
            var label = normalValue.Label?.Title ?? "";
            string value = "";
            
            if (!string.IsNullOrWhiteSpace(normalValue.Text))
            {
                value = normalValue.Text;
            }
            else if (normalValue.Operator != null)
            {
                // Each comparison operator renders as its display name followed by Value, and the
                // Value operator renders the number alone. A null Value yields an empty string, so
                // that entry is dropped.
                switch (normalValue.Operator)
                {
                    case AppEnums.LabNormalValueOperator.Range:
                        // Range needs both bounds; MinValue 10 and MaxValue 20 render as
                        // "10-20".
                        if (normalValue.MinValue != null && normalValue.MaxValue != null)
                            value = $"{normalValue.MinValue}-{normalValue.MaxValue}";
                        break;
                    case AppEnums.LabNormalValueOperator.LessThan:
                        value = normalValue.Value != null 
                            ? $"{GetDisplayName(AppEnums.LabNormalValueOperator.LessThan)} {normalValue.Value}" 
                            : "";
                        break;
                    case AppEnums.LabNormalValueOperator.LessThanEqual:
                        value = normalValue.Value != null 
                            ? $"{GetDisplayName(AppEnums.LabNormalValueOperator.LessThanEqual)} {normalValue.Value}" 
                            : "";
                        break;
                    case AppEnums.LabNormalValueOperator.GreaterThan:
                        value = normalValue.Value != null 
                            ? $"{GetDisplayName(AppEnums.LabNormalValueOperator.GreaterThan)} {normalValue.Value}" 
                            : "";
                        break;
                    case AppEnums.LabNormalValueOperator.GreaterThanEqual:
                        value = normalValue.Value != null 
                            ? $"{GetDisplayName(AppEnums.LabNormalValueOperator.GreaterThanEqual)} {normalValue.Value}" 
                            : "";
                        break;
                    case AppEnums.LabNormalValueOperator.Value:
                        value = normalValue.Value != null ? $"{normalValue.Value}" : "";
                        break;
                }
            }
            
            // An entry is output only when it has both a label and a value, for example "Adult :
            // 10-20". If no entry qualifies, the joined result is an empty string.
            if (!string.IsNullOrWhiteSpace(label) && !string.IsNullOrWhiteSpace(value))
            {
                results.Add($"{label} : {value}");
            }
        }
        
        return string.Join(" | ", results);
    }
    
    
    /// <summary>
    /// Looks up the enum member's DisplayAttribute by reflection and returns its Name; a member
    /// without the attribute falls back to its enum name.
    /// </summary>
    private string GetDisplayName(Enum value)
    {
        if (value == null)
            return string.Empty;
        var field = value.GetType().GetField(value.ToString());
        var attribute = field?.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.DisplayAttribute), false)
            .FirstOrDefault() as System.ComponentModel.DataAnnotations.DisplayAttribute;
            
        if (attribute != null)
        {
            return attribute.GetType().GetProperty("Name")?.GetValue(attribute)?.ToString();
        }
        return value.ToString();
    }
    
    /// <summary>
    /// Whole years since birthDate by the local clock: the year difference, minus one if this
    /// year's birthday has not yet come. Someone born in June and checked in March, 24 years later,
    /// gets 24 - 1 = 23.
    /// </summary>
    private int CalculateAge(DateTime birthDate)
    {
        var today = DateTime.Now;
        var age = today.Year - birthDate.Year;
        
        if (today.Month < birthDate.Month || (today.Month == birthDate.Month && today.Day < birthDate.Day))
        {
            age--;
        }
        
        return age;
    }

    #endregion

}
