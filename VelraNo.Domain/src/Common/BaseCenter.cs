/*
 * Defines the shared data shape of a center entity for Entity Framework Core. It holds scalar
 * contact and messaging fields, owned value groups for working hours, answering hours and the
 * SepasSetting block, and one navigation collection for each related entity. Derived center types
 * inherit all of it, and since the class is abstract with a protected constructor, BaseCenter
 * itself is never created directly. The three owned groups are created when the object is built,
 * so a fresh instance never holds null for them. The collections start null until they are
 * assigned or loaded by the context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Contact;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.DrSite;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Domain.Entities.SupplementaryInsurances;

namespace VelraNo.Domain.Common
{
    /// <summary>
    /// Abstract, so only subclasses are instantiated, and each subclass carries every property
    /// declared below.
    /// </summary>
    public abstract class BaseCenter : BaseEntity
    {
        /// <summary>
        /// By EF Core naming convention, CityId is taken as the foreign key for the City navigation
        /// further down, unless the model configures it otherwise.
        /// </summary>
        public int CityId { get; set; }
        public byte[] Logo { get; set; }
        public string PrimaryPhoneNumber { get; set; }
        public string SecondaryPhoneNumber { get; set; }
        public string FaxNumber { get; set; }
        public string Address { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// Messaging and accounting values have no MaxLength, so their column size is left to the
        /// database provider's default.
        /// </summary>
        public string SmsServiceNumber { get; set; }
        public string SmsApiUsername { get; set; }
        public string SmsApiPassword { get; set; }
        public string AccountingSecretKey { get; set; }
        public Guid UniqeId { get; set; }
        /// <summary>
        /// Marked [Owned], so EF Core treats StartTime and EndTime as part of the owning center
        /// rather than as a separate entity with its own key.
        /// </summary>
        [Owned]
        public class WorkHourModel
        {
            public TimeSpan StartTime { get; set; }
            public TimeSpan EndTime { get; set; }
        }

        /// <summary>
        /// Owned like WorkHourModel, but with its own Website, which is separate from the center's
        /// Website above.
        /// </summary>
        [Owned]
        public class AnsweringModel
        {
            public TimeSpan StartTime { get; set; }
            public TimeSpan EndTime { get; set; }
            public string Website { get; set; }
        }
        /// <summary>
        /// Both owned groups are created here, so code can set WorkingSetting.StartTime on a new
        /// center without a null check first.
        /// </summary>
        public WorkHourModel WorkingSetting { get; set; } = new WorkHourModel();
        public AnsweringModel AnsweringSetting { get; set; } = new AnsweringModel();

        /// <summary>
        /// MaxLength caps the value at 500 characters; EF Core uses this for the column size, and
        /// validators that honour DataAnnotations reject longer strings.
        /// </summary>
        [MaxLength(500)]
        public string TaminParaId { get; set; }

        /// <summary>
        /// SepasSetting is an owned type declared elsewhere. It is created here for the same
        /// null-free start as the owned groups above.
        /// </summary>
        public SepasSetting SepasSetting { get; set; } = new SepasSetting();
        public string EnglishName { get; set; }
   
        [MaxLength(200)]
        public string UserName { get; set; }

        /// <summary>
        /// The six role name fields are each capped at 150 characters by the same MaxLength rule.
        /// </summary>
        [MaxLength(150)]
        public string ClinicManager { get; set; }
        [MaxLength(150)]
        public string ReceptionSupervisor { get; set; }
        [MaxLength(150)]
        public string InternalManager { get; set; }
        [MaxLength(150)]
        public string AppointmentCoordinator { get; set; }
        [MaxLength(150)]
        public string FinancialOfficer { get; set; }
        [MaxLength(150)]
        public string MedicalRecordsOfficer { get; set; }
        public string Cid { get; set; }
        public City City { get; set; }


        /// <summary>
        /// None of the navigation collections from here down are initialised. On a new instance
        /// they stay null until assigned or filled by EF Core loading, so callers must check before
        /// adding items.
        /// </summary>
        public ICollection<Bank> Banks { get; set; }

        public ICollection<MaterialInsuranceAmount> MaterialInsuranceAmounts { get; set; }


        public ICollection<Reception> Receptions { get; set; }
        public ICollection<DoctorReserveTime> DoctorReserveTimes { get; set; }
        public ICollection<WaitingVisit> WaitingVisits { get; set; }

        public ICollection<Gallery> Galleries { get; set; }
        public ICollection<SharedPatientArchive> SharedPatientArchives { get; set; }

        public ICollection<CenterSetting> CenterSetting { get; set; }
        public ICollection<Sms> Sms { get; set; }
        public ICollection<UserRole> UserRoles { get; set; }
        public ICollection<CenterServiceDetail> CenterServiceDetails { get; set; }

        public ICollection<ContactGroup> ContactGroups { get; set; }
        public ICollection<History> Logs { get; set; }
        public ICollection<PatientBalance> PatientBalances { get; set; }
        public ICollection<CustomPatientId> CustomPatientIds { get; set; }
        public ICollection<CustomDoctorId> CustomDoctorIds { get; set; }
        public ICollection<DoctorsSecretary> DoctorsSecretaries { get; set; }
        public ICollection<CenterPatient> CenterPatients { get; set; }
        public ICollection<AdministrativeCost> AdministrativeCosts { get; set; }
        public ICollection<CenterNotification> CenterNotifications { get; set; }
        public ICollection<ServiceDetail> ServiceDetails { get; set; }
        public ICollection<Department> Departments { get; set; }

        public ICollection<PurchaseFactor> PurchaseFactors { get; set; }
        public ICollection<ServiceDetailCustomId> ServiceDetailCustomIds { get; set; }
        public ICollection<TreatmentPeriod> TreatmentPeriods { get; set; }
        public ICollection<DentalStatus> DentalStatuses { get; set; }
        public ICollection<ParaClinicReport> ParaClinicReports { get; set; }

        public ICollection<ParaClinicReportTemplate> ParaClinicReportTemplates { get; set; }
        public ICollection<CeneterParaClinicReportSetting> CenterParaClinicReportSettings { get; set; }
        public ICollection<RelatedImageGroup> RelatedImageGroups { get; set; }
        public ICollection<AutoAddDoctorCenterService> AutoAddDoctorCenterServices { get; set; }
        public ICollection<Reagent> Reagents { get; set; }

        public ICollection<CenterTariff> CenterTariffs { get; set; }
        public ICollection<InsuranceContract> InsuranceContracts { get; set; }
        public ICollection<SupplementaryInsuranceContract> SupplementaryInsuranceContracts { get; set; }
        public ICollection<GeneralHealthInformation> GeneralHealthInformations { get; set; }
        public ICollection<AssistantReserveTime> AssistantReserveTimes { get; set; }
        public ICollection<DoctorCenterService> DoctorCenterServices { get; set; }
        public ICollection<SecretarySalarySetting> SecretarySalarySetting { get; set; }
        public ICollection<DoctorSalarySetting> DoctorSalarySetting { get; set; }
        public ICollection<AssistantSalarySetting> AssistantSalarySetting { get; set; }
        public ICollection<AssistantCenterService> AssistantCenterServices { get; set; }
        public ICollection<Holiday> Holidays { get; set; }
        public ICollection<PosDevice> PosDevices { get; set; }
        public ICollection<ReportServiceGroup> ReportServiceGroups { get; set; }
        public ICollection<ReasonForReference> ReasonForReferences { get; set; }

        public ICollection<CenterAccountingToken> CenterAccountingTokens { get; set; }
        public ICollection<MedicalCertificate> MedicalCertificates { get; set; }
        public ICollection<MunicipalityReportSetting> MunicipalityReportSettings { get; set; }
        public ICollection<BodyOrgan> BodyOrgans { get; set; }
        public ICollection<Material> Materials { get; set; }

        public ICollection<EmployeeCenter> EmployeeCenters { get; set; }
        public ICollection<Wallet> Wallets { get; set; }
        public ICollection<ServiceDetailCustomCode> ServiceDetailCustomNationalCodes { get; set; }
        public ICollection<ExpertiseCustomCode> ExpertiseCustomCodes { get; set; }
        public ICollection<ServiceDetailGroup> ServiceDetailGroups { get; set; }
        public ICollection<DoctorMedicalTest> DoctorMedicalTest { get; set; }
        /// <summary>
        /// The parameterless constructor lets EF Core materialise derived types, while protected
        /// access keeps outside code from calling it.
        /// </summary>
        protected BaseCenter()
        {
        }
        public GeoPoint Location { get; set; }
        public string UniCode { get; set; }
    }
}
