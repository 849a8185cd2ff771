/*
 * Wires the persistence layer into the service container. It builds the typed app configuration,
 * registers a factory for ApplicationDbContext whose provider is chosen from configuration, maps
 * each repository interface to its implementation, and installs a Dapper type handler. The same
 * IServiceCollection is changed and returned, so calls can be chained. The Dapper registration is
 * the exception: it is process-wide static state and takes effect as soon as AddPersistence runs,
 * not when the container is built.
 */
using System.Data.Common;
using System.Runtime.CompilerServices;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Handlers;
using VelraNo.Persistence.Repository;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using VelraNo.Application.Extensions;
using VelraNo.Stubs.PostgreSql;

namespace VelraNo.Persistence
{
    public static class DependencyInjection
    {
        /// <summary>
        /// Must run before the provider is built, because the repositories and the context factory
        /// exist only through the registrations made here. It expects conf to hold both the raw
        /// DatabaseProvider key and the settings that GetAppConfiguration maps into
        /// ConnectionStrings.VelraNoConnection.
        /// </summary>
        public static IServiceCollection AddPersistence(this IServiceCollection services,
            IConfiguration conf)
        {
            // This value is computed once and captured by the options lambda below, which passes
            // its ConnectionStrings.VelraNoConnection to whichever provider is picked.
            var configuration = conf.GetAppConfiguration();

            // The provider test is an exact, case-sensitive string match: only "PostgreSql"
            // selects UsePostgreSqlStandIn, while a missing key (null), "postgresql" or any other
            // value falls through to SQL Server. The 600-second command timeout (ten minutes)
            // applies only to the SQL Server branch. ServiceLifetime.Singleton is the lifetime of
            // the factory and its options, so every scope shares one factory that hands out new
            // ApplicationDbContext instances.
            services.AddDbContextFactory<ApplicationDbContext>(opt => { if (conf["DatabaseProvider"] == "PostgreSql") opt.UsePostgreSqlStandIn(configuration.ConnectionStrings.VelraNoConnection); else opt.UseSqlServer(configuration.ConnectionStrings.VelraNoConnection, 
                serverOption => serverOption.CommandTimeout(600)); }
                , ServiceLifetime.Singleton);

            // Each repository is scoped: one instance serves all consumers within a scope and is
            // disposed with it. Registering the same interface twice would keep both
            // registrations, and a single resolve would return the last one.
            services.AddScoped<IPatientRepository, PatientRepository>();
            services.AddScoped<IReceptionRepository, ReceptionRepository>();
            services.AddScoped<IUsedMaterialRepository, UsedMaterialRepository>();
            services.AddScoped<IDoneServiceRepository, DoneServiceRepository>();
            services.AddScoped<IReasonForReferenceRepository, ReasonForReferenceRepository>();
            services.AddScoped<IWaitingVisitRepository, WaitingVisitRepository>();
            services.AddScoped<ICenterSettingRepository,CenterSettingRepository>();
            services.AddScoped<IAlbenorHistoryRepository, AlbenorHistoryRepository>();
            services.AddScoped<IGalleryRepository, GalleryRepository>();
            services.AddScoped<IDoneServiceUserRepository, DoneServiceUserRepository>();
            services.AddScoped<IDoneServiceUsedDeviceRepository, DoneServiceUsedDeviceRepository>();
            services.AddScoped<IDoneServiceBodyOrganRepository, DoneServiceBodyOrganRepository>();
            services.AddScoped<IPrescribedDrugRepository, PrescribedDrugRepository>();
            services.AddScoped<IDoneServiceStepRepository,DoneServiceStepRepository>();
            services.AddScoped<IDoneServiceStatusLogsRepository,DoneServiceStatusLogsRepository>();
            services.AddScoped<IBodyOrganRepository,BodyOrganRepository>();
            services.AddScoped<ITreatmentPeriodTimeServiceRepository,TreatmentPeriodTimeServiceRepository>();
            services.AddScoped<ICenterServiceDetailRepository,CenterServiceDetailRepository>();
            services.AddScoped<IUserRepository,UserRepository>();
            services.AddScoped<IAssistantCenterServiceRepository, AssistantCenterServiceRepository>();
            services.AddScoped<IDoctorRepository, DoctorRepository>();
            services.AddScoped<IDoctorCenterServiceRepository, DoctorCenterServiceRepository>();
            services.AddScoped<IMaterialInsuranceAmountRepository, MaterialInsuranceAmountRepository>();
            services.AddScoped<IBankRepository, BankRepository>();
            services.AddScoped<IReceptionAccountDocumentRepository, ReceptionAccountDocumentRepository>();
            services.AddScoped<IClinicRepository, ClinicRepository>();
            services.AddScoped<IOfficeRepository, OfficeRepository>();
            services.AddScoped<IPurchaseFactorDetailRepository, PurchaseFactorDetailRepository>();
            services.AddScoped<IWareHouseMaterialRepository, WareHouseMaterialRepository>();
            services.AddScoped<IReceptionPaymentsRepository, ReceptionPaymentsRepository>();
            services.AddScoped<IServiceDetailSettingRepository, ServiceDetailSettingRepository>();
            services.AddScoped<IInsuranceContractsRepository, InsuranceContractsRepository>();
            services.AddScoped<IDepartmentRepository, DepartmentRepository>();
            services.AddScoped<IReagentRepository, ReagentRepository>();
            services.AddScoped<IReceptionRentalDeviceRepository, ReceptionRentalDeviceRepository>();
            services.AddScoped<ICustomPatientIdRepository, CustomPatientIdRepository>();
            services.AddScoped<IInsuranceRepository, InsuranceRepository>();
            services.AddScoped<IDoctorNotAllowedCenterServiceRepository, DoctorNotAllowedCenterServiceRepository>();
            services.AddScoped<IAutoAddDoctorCenterServiceRepository,AutoAddDoctorCenterServiceRepository>();
            services.AddScoped<ISharedFolderRepository, SharedFolderRepository>();
            services.AddScoped<IExternalDoctorRepository, ExternalDoctorRepository>();
            services.AddScoped<IReceptionGroupsRepository, ReceptionGroupsRepository>();
            services.AddScoped<IGeneralHealthInfoGroupRepository, GeneralHealthInfoGroupRepository>();
            services.AddScoped<IServiceDetailStepRepository, ServiceDetailStepRepository>();
            services.AddScoped<IServiceDeviceRepository, ServiceDeviceRepository>();
            services.AddScoped<IDoctorReserveTimeRepository, DoctorReserveTimeRepository>();
            services.AddScoped<IRoomRepository,RoomRepository>();
            services.AddScoped<IReceptionAssistantSelectedRepository, ReceptionAssistantSelectedRepository>();
            services.AddScoped<IShiftRevenueShareRepository, ShiftRevenueShareRepository>();
            services.AddScoped<IAttendanceRepository,AttendanceRepository>();
            services.AddScoped<IShiftTimeRepository,ShiftTimeRepository>();
            services.AddScoped<IUnitOfWork, UnitOfWork>();




            #region Dapper TypeHandler

            // AddTypeHandler stores the handler in Dapper's static SqlMapper. It therefore applies
            // to every Dapper query in the process that maps a value to or from object, not only
            // to this container. A second call replaces the handler for object rather than adding
            // another.
            SqlMapper.AddTypeHandler<object>(new JsonTypeHandler()); //add type haendler

            #endregion Dapper TypeHandler


            return services;
            }
    }
}
