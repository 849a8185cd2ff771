using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.FamilyMembers;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A person who can sign in; doctors, patients, secretaries and assistants all point at one user
/// row, and UserTypes says which roles the user holds in which center.
/// </summary>
public class User : BaseEntity
{
    [MaxLength(100)]
    public string FirstName { get; set; }
    [MaxLength(100)]
    public string LastName { get; set; }
    [MaxLength(200)]
    public string UserName { get; set; }
    /// <summary>
    /// Salted PBKDF2 (HMAC-SHA256) hash of the password (StringHelper.CreateSha256Hash), never the
    /// plain text; rows stored earlier may hold its plain SHA-256 in hex, which VerifyPassword reads too.
    /// </summary>
    public string Password { get; set; }
    [MaxLength(10)]
    public string NationalCode { get; set; }
    [MaxLength(11)]
    public string PhoneNumber { get; set; }
    [MaxLength(11)]
    public string Mobile { get; set; }
    [MaxLength(200)]
    public string Email { get; set; }
    public Gender? Gender { get; set; }
    /// <summary>
    /// A user is active until someone turns it off.
    /// </summary>
    public bool IsActive { get; set; } = true;
    public DateTime? BirthDate { get; set; }
    public byte[] Picture { get; set; }
    /// <summary>
    /// Guid.Empty marks a user that cannot sign in.
    /// </summary>
    public Guid UniqueId { get; set; }
    [MaxLength(100)]
    public string FatherName { get; set; }
    [MaxLength(200)]
    public string WebSite { get; set; }
    public string Comment { get; set; }
    /// <summary>
    /// Null until the user first signs in.
    /// </summary>
    public DateTime? LastLogin { get; set; }
    /// <summary>
    /// One-time code sent by SMS; it no longer counts after ConfirmCodeExpireDate.
    /// </summary>
    [MaxLength(10)]
    public string ConfirmCode { get; set; }
    public DateTime? ConfirmCodeExpireDate { get; set; }
    public bool? IsSyncWithAutomation { get; set; }
    public byte[] FingerPrintData { get; set; }
    public byte[] FingerPrintImage { get; set; }

    public ICollection<UserType> UserTypes { get; set; }
    public ICollection<UserRole> UserRoles { get; set; }
    public ICollection<Doctor> Doctors { get; set; }
    public ICollection<Patient> Patients { get; set; }
    public ICollection<AssistantDepartment> AssistantDepartments { get; set; }
    public ICollection<SecretaryDepartment> SecretaryDepartments { get; set; }
    public ICollection<AssistantDetail> AssistantDetails { get; set; }
    public ICollection<DoctorsSecretary> SecretaryDoctors { get; set; }
    public ICollection<CustomAssistantId> CustomAssistantIds { get; set; }
    public ICollection<CustomSecretaryId> CustomSecretaryIds { get; set; }
    public ICollection<UserRoleGroup> RoleGroups { get; set; }
    public ICollection<Wallet> Wallets { get; set; }
    [InverseProperty(nameof(Message.Receiver))]
    /// <summary>
    /// The collections below pair with one of several user navigations of their entity, so each
    /// names its inverse; the remaining user navigations of those entities have no collection here.
    /// </summary>
    public ICollection<Message> MessageRecipients { get; set; }
    [InverseProperty(nameof(Message.Sender))]
    public ICollection<Message> MessageSenders { get; set; }
    [InverseProperty(nameof(History.Secretary))]
    public ICollection<History> SecretaryHistories { get; set; }
    [InverseProperty(nameof(History.Assistant))]
    public ICollection<History> AssistantHistories { get; set; }
    [InverseProperty(nameof(History.LogCreator))]
    public ICollection<History> LogCreatorHistories { get; set; }
    [InverseProperty(nameof(CalenderEvent.Submitter))]
    public ICollection<CalenderEvent> SubmittedEvents { get; set; }
    [InverseProperty(nameof(CalenderEvent.Receiver))]
    public ICollection<CalenderEvent> ReceivedEvents { get; set; }
    public ICollection<ReceptionAssistantSelected> ReceptionAssistantSelected { get; set; }
    [InverseProperty(nameof(Reception.Approver))]
    public ICollection<Reception> ApprovedReceptions { get; set; }
    [InverseProperty(nameof(Reception.Creator))]
    public ICollection<Reception> Receptions { get; set; }
    [InverseProperty(nameof(Reception.Assistant))]
    public ICollection<Reception> AssistantReceptions { get; set; }
    [InverseProperty(nameof(Reception.Revoker))]
    public ICollection<Reception> RevokedReceptions { get; set; }
    [InverseProperty(nameof(Reception.StatusChanger))]
    public ICollection<Reception> StatusChangedReceptions { get; set; }
    [InverseProperty(nameof(Reception.MedicalRecordsApprover))]
    public ICollection<Reception> MedicalRecordApprovedReceptions { get; set; }
    [InverseProperty(nameof(SaleFactor.Assistant))]
    public ICollection<SaleFactor> AssistantSaleFactors { get; set; }
    [InverseProperty(nameof(SaleFactor.Secretary))]
    public ICollection<SaleFactor> SecretarySaleFactors { get; set; }
    [InverseProperty(nameof(WarehouseTransfer.DeliveryUser))]
    public ICollection<WarehouseTransfer> WarehouseTransfersOfDeliveryUser { get; set; }
    [InverseProperty(nameof(WarehouseTransfer.TransfereeUser))]
    public ICollection<WarehouseTransfer> WarehouseTransfersOfTransfereeUser { get; set; }
    [InverseProperty(nameof(Family.Parent))]
    public ICollection<Family> Parents { get; set; }
    [InverseProperty(nameof(Family.Member))]
    public ICollection<Family> FamilyMembers { get; set; }
    public ICollection<SecretarySalarySetting> SecretarySalarySettings { get; set; }
    public ICollection<AssistantSalarySetting> AssistantSalarySetting { get; set; }
    [InverseProperty(nameof(WareHouseRelease.Receiver))]
    public ICollection<WareHouseRelease> WareHouseUserReceives { get; set; }
    [InverseProperty(nameof(WareHouseRelease.Releaser))]
    public ICollection<WareHouseRelease> WareHouseUserReleases { get; set; }
    [InverseProperty(nameof(DoneService.Deliverer))]
    public ICollection<DoneService> DeliveredServices { get; set; }
    [InverseProperty(nameof(DoneService.Grabber))]
    public ICollection<DoneService> GrabbedServices { get; set; }
    public ICollection<TreatmentPeriodLog> TreatmentPeriodLogs { get; set; }
    /// <summary>
    /// Shares the user's id as its own key; null when no detail row was stored.
    /// </summary>
    public UserDetail UserDetail { get; set; }

    /// <summary>
    /// Where the user works; see UserCenterEnum.
    /// </summary>
    public UserCenterEnum Center { get; set; }

    /// <summary>
    /// First and last name with one space between; a missing part leaves only the space.
    /// </summary>
    public string GetFullName()
    {
        return FirstName + " " + LastName;
    }

    /// <summary>
    /// Female gives the female honorific. Every other Gender value, or none, gets the male one.
    /// </summary>
    public string GetFullNameWithGenderPrefix()
    {
        return $"{(Gender == Shared.AppEnums.Gender.Female ? "سرکار خانم" : "جناب آقای")} {GetFullName()}";
    }

    /// <summary>
    /// The name the panel shows: a doctor's after the doctor title, anyone else's after the gender
    /// honorific. Reads UserTypes, so load them first.
    /// </summary>
    public string GetShowName() => IsDoctor() ? $"دکتر {GetFullName()}" : GetFullNameWithGenderPrefix();

    /// <summary>
    /// The role checks below read UserTypes, so it must be loaded (filtered to a center when the
    /// answer should hold for that center only); with UserTypes not loaded they all give false.
    /// </summary>
    public bool IsDoctor() => HasUserType(AppUserType.Doctor);

    public bool IsSecretary() => HasUserType(AppUserType.Secretary);

    public bool IsAssistant() => HasUserType(AppUserType.Assistant);

    public bool IsAccountant() => HasUserType(AppUserType.Accountant);

    public bool IsAdmin() => HasUserType(AppUserType.Admin);

    public bool IsSuperAdmin() => HasUserType(AppUserType.SuperAdmin);

    private bool HasUserType(AppUserType type) => UserTypes?.Any(x => x.UserTypeId == type && !x.IsDelete) == true;
    public DateTimeOffset? LastActivity { get; set; }
}
