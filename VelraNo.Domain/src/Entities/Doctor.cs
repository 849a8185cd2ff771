/*
 * Holds a doctor's profile and settings, tied to a User account by UserId and to an Expertise,
 * plus collections reaching bookings, receptions, prescriptions, financial shares and other
 * per-doctor records. GetFullName builds a display name from the linked User, so that navigation
 * must be loaded first. Some entity types are reached through two collections each:
 * SharedPatientArchive, SaleFactor and Reception. The mapping must tell each pair's relationships
 * apart, because convention cannot pair them by itself.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.DoctorReasonForReference;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class Doctor : BaseEntity
{
    /// <summary>
    /// کد پزشکی خود پزشک که بر اساس شماره فیش او ساخته می شود
    /// </summary>
    [MaxLength(10)]
    [Required]
    public string MedicalSystemCode { get; set; }
    /// <summary>
    /// This is non-nullable, so every doctor must reference an Expertise.
    /// </summary>
    public int ExpertiseId { get; set; }

    public float PersentOfCooperation { get; set; }
    [MaxLength(255)]
    public string? DoctorColor { get; set; }

    public int UserId { get; set; }
    public int? AdmissionId { get; set; }
    public Admission Admission { get; set; }
    public string? AutomationUsername { get; set; }
    public string? AutomationPassword { get; set; }
    public int? AutomationEmployeeJobId { get; set; }
    /// <summary>
    /// The property is nullable but defaults to MunicipalityDoctorGroup.Doctor, so new instances
    /// start in that group unless it is set otherwise.
    /// </summary>
    public MunicipalityDoctorGroup? MunicipalityDoctorCode { get; set; } = MunicipalityDoctorGroup.Doctor;
    public bool ShowInOnlineReserveTime { get; set; }
    /// <summary>
    /// Holds the signature as raw bytes; null when none is stored.
    /// </summary>
    public byte[]? Signature { get; set; }
    [MaxLength(700)]
    public string? Bio { get; set; }
    public int DurationOfVisit { get; set; }
    public string? Comment { get; set; }
    public bool OverFifteenYearsExperience { get; set; }
    public bool WithoutLogin { get; set; }
    
    public virtual Expertise Expertise { get; set; }
    /// <summary>
    /// The collection is named DoctorOfficeSettings but holds DoctorSetting rows, each linking back
    /// through its DoctorId.
    /// </summary>
    public virtual ICollection<DoctorSetting> DoctorOfficeSettings { get; set; }
    public virtual ICollection<VisitImageTemplate> VisitImageTemplates { get; set; }
    public virtual ICollection<DrugInterference> DrugInterferences { get; set; }
    public virtual ICollection<Gallery> Galleries { get; set; }
    public virtual ICollection<DoctorReserveTime> DoctorReserveTimes { get; set; }
    public virtual ICollection<Reception> Receptions { get; set; }
    public virtual ICollection<SalamatDoctorSetting> SalamatDoctorSettings { get; set; }
    public virtual ICollection<SalamatDrugsRepository> SalamatDrugsRepositories { get; set; }
    public virtual ICollection<SalamatParaClinicRepository> SalamatParaClinicRepositories { get; set; }
    public virtual ICollection<TaminParaClinicRepository> TaminParaClinicRepositories { get; set; }
    public virtual ICollection<TextLaboratoryGroup> TextLaboratoryGroups { get; set; } 
    public virtual ICollection<WaitingVisit> WaitingVisits { get; set; } 
    public virtual ICollection<DoctorsSecretary> DoctorSecretaries { get; set; }
    public virtual ICollection<FavoriteText> FavoriteTexts { get; set; }
    public ICollection<DoctorCenterService> DoctorCenterServices { get; set; }
    public ICollection<SalamatPatientSession> SalamatPatientSession { get; set; }
    public ICollection<VisitNoteSetting> VisitNoteSettings { get; set; }
    public virtual ICollection<SharedPatientArchive> SharedPatientArchives { get; set; }
    /// <summary>
    /// This is a second SharedPatientArchive collection; it and SharedPatientArchives must map to
    /// different foreign keys on SharedPatientArchive.
    /// </summary>
    public virtual ICollection<SharedPatientArchive> ReceivedPatientArchives { get; set; }
    public virtual User User { get; set; }
    public virtual ICollection<History> Histories { get; set; }
    public virtual ICollection<VitalSign> VitalSigns { get; set; } 
    public ICollection<CustomDoctorId> CustomDoctorIds { get; set; }
    public ICollection<SaleFactor> SaleFactors { get; set; } 
    /// <summary>
    /// This is a second SaleFactor collection alongside SaleFactors, so each one needs its own
    /// foreign key on SaleFactor.
    /// </summary>
    public ICollection<SaleFactor> PharmacyFactors { get; set; } 
    public ICollection<DoneServiceUsers> DoneServiceUsers { get; set; } 
    public ICollection<RelatedImageGroup> RelatedImageGroups { get; set; } 
    public ICollection<AutoAddDoctorCenterService> AutoAddDoctorCenterServices { get; set; } 
    public ICollection<DoctorNotAllowedCenterService> DoctorNotAllowedCenterServices { get; set; } 
    public ICollection<DoctorSalarySetting> DoctorSalarySetting { get; set; } 
    public ICollection<ReportServiceGroup> ReportServiceGroups { get; set; } 
    public ICollection<PrescribeGroupDrug> DoctorReasonForReferenceDrugs { get; set; } 
    public ICollection<PrescribeGroupParaClinic> DoctorReasonForReferenceParaClinics { get; set; } 
    public ICollection<DoctorDepartment> DoctorDepartments { get; set; } 
    public ICollection<DoctorDeduction> DoctorDeductions { get; set; } 
    public ICollection<TaminDoctorSetting> TaminDoctorSettings { get; set; }
    public ICollection<DoctorCenterInfo> DoctorCenterInfos { get; set; }
    public ICollection<ArmedForcesDoctorSetting> ArmedForcesSettings { get; set; }
    public ICollection<DoctorAssistant> DoctorAssistants { get; set; }
    /// <summary>
    /// This is a second Reception collection alongside Receptions, and it must map to a different
    /// foreign key on Reception.
    /// </summary>
    public ICollection<Reception> TechnicalReceptions { get; set; }
    public ICollection<DoctorMedicalTest> DoctorMedicalTest { get; set; }
    public ICollection<ShiftRevenueShare> ShiftRevenueShare { get; set; }
    
    /// <summary>
    /// Joins User.FirstName, a space and User.LastName. User must be loaded, otherwise the call
    /// throws NullReferenceException. A null name part becomes empty, e.g. first name "A" with a
    /// null last name gives "A ".
    /// </summary>
    public string GetFullName()
    {
        return this.User.FirstName + " " + this.User.LastName;
    }

    /// <summary>
    /// The doctor's honorific and professional titles, as the SMS texts name them.
    /// </summary>
    public string? PageantTitle { get; set; }
    public string? ProfessionalTitle { get; set; }
    public ICollection<ConsultReserveTime> ConsultReserveTimes { get; set; }
    public ICollection<ServiceDoctor> ServiceDoctors { get; set; }
}
