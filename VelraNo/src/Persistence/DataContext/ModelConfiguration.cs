/*
 * Configures the parts of the EF Core model that conventions cannot infer: which foreign key goes
 * with which navigation when one entity points at the same table more than once, delete behavior,
 * unique and named indexes, database-generated defaults, owned data stored as JSON or in per-owner
 * child tables, a table-per-hierarchy formula node tree and one check constraint. A single
 * extension method on ModelBuilder applies all of it in sequence and returns the same builder.
 * Several entities are configured in more than one block. EF Core returns the same entity builder
 * each time, so the blocks add up, and where two blocks set the same facet the later one wins.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Domain.Entities.FamilyMembers;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Persistence.DataContext
{
    public static class ModelConfiguration
    {
        /// <summary>
        /// Runs during model building, before the model is finalized, so that these settings take
        /// effect on top of conventional mapping. Each `_ =` only discards the fluent return value.
        /// The lambdas change the builder directly.
        /// </summary>
        public static ModelBuilder ConfigureModel(this ModelBuilder modelBuilder)
        {
            // Both references here name their foreign key and inverse collection explicitly.
            // Without that, two navigations to related types could not be paired with their keys
            // by convention.
            _ = modelBuilder.Entity<DrugInterference>(entity =>
            {
                // No OnDelete is set, so EF Core's convention applies: cascade when the key is
                // required, client-side set-null when it is optional.
                entity.HasOne(s => s.SalamatDrugInterference).WithMany(d => d.SalamatDrugInterferences).
                HasForeignKey(d => d.SalamatDrugInterferenceId);

                entity.HasOne(s => s.SalamatDrugRepository).WithMany(d => d.SalamatDrugRepositories).
                HasForeignKey(d => d.SalamatDrugRepositoryId);
            });

            _ = modelBuilder.Entity<Message>(entity =>
            {
                // Restrict means deleting a user who is still the receiver or sender of a message
                // is refused until those messages are gone. If two required keys from this table
                // to the same principal both cascaded, SQL Server would reject the multiple
                // cascade paths when creating the table.
                entity.HasOne(s => s.Receiver).WithMany(d => d.MessageRecipients).HasForeignKey(d => d.ReceiverId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.Sender).WithMany(d => d.MessageSenders).HasForeignKey(d => d.SenderId).OnDelete(DeleteBehavior.Restrict);
            });




            // The two doctor references share one principal table, so each names its own inverse
            // collection to keep shared and received archives apart.
            _ = modelBuilder.Entity<SharedPatientArchive>(entity =>
            {
                entity.HasOne(s => s.PatientDoctor).WithMany(d => d.SharedPatientArchives).HasForeignKey(d => d.PatientDoctorId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.ReceiverDoctor).WithMany(d => d.ReceivedPatientArchives).HasForeignKey(d => d.ReceiverDoctorId).OnDelete(DeleteBehavior.Restrict);
            });

            // History points at users in three roles. The creator role uses CreatorId as its key
            // and LogCreatorHistories as its inverse. Each role is Restrict, so no role's deletion
            // reaches history rows.
            _ = modelBuilder.Entity<History>(entity =>
            {
                entity.HasOne(s => s.Secretary).WithMany(d => d.SecretaryHistories).HasForeignKey(d => d.SecretaryId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.Assistant).WithMany(d => d.AssistantHistories).HasForeignKey(d => d.AssistantId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.LogCreator).WithMany(d => d.LogCreatorHistories).HasForeignKey(d => d.CreatorId).OnDelete(DeleteBehavior.Restrict);
            });

            // Submitter and receiver are two separate relationships to the same principal, each
            // restricted so that deleting either side is refused while events reference it.
            _ = modelBuilder.Entity<CalenderEvent>(entity =>
            {
                entity.HasOne(s => s.Submitter).WithMany(d => d.SubmittedEvents).HasForeignKey(d => d.SubmitterId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.Receiver).WithMany(d => d.ReceivedEvents).HasForeignKey(d => d.ReceiverId).OnDelete(DeleteBehavior.Restrict);
            });

            // Acts as a join between receptions and assistants. The unique composite index lets a
            // given assistant appear at most once per reception. For example, a second row with
            // AssistantId 7 and ReceptionId 12 fails on insert.
            _ = modelBuilder.Entity<ReceptionAssistantSelected>(entity =>
            {
                entity.HasOne(x => x.Reception).WithMany(x => x.ReceptionAssistantSelected).HasForeignKey(x => x.ReceptionId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(x => x.Assistant).WithMany(x => x.ReceptionAssistantSelected).HasForeignKey(x => x.AssistantId).OnDelete(DeleteBehavior.Restrict);
                entity.HasIndex(x => new { x.AssistantId, x.ReceptionId }).IsUnique();
            });

            // Reception is configured again further down for Doctor and TechnicalDoctor. Both
            // blocks add to the same entity. All six user roles here are restricted, so removing
            // any referenced user is refused while receptions point at them.
            _ = modelBuilder.Entity<Reception>(entity =>
            {
                entity.HasOne(s => s.Approver).WithMany(d => d.ApprovedReceptions).HasForeignKey(d => d.ApproverId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.Creator).WithMany(d => d.Receptions).HasForeignKey(d => d.CreatorId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.Assistant).WithMany(d => d.AssistantReceptions).HasForeignKey(d => d.AssistantId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.Revoker).WithMany(d => d.RevokedReceptions).HasForeignKey(d => d.RevokerId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.StatusChanger).WithMany(d => d.StatusChangedReceptions).HasForeignKey(d => d.StatusChangerId).OnDelete(DeleteBehavior.Restrict);
                // The foreign key property is MedicalRecordsApprovedBy, not an ...Id name.
                // Convention would not find it, so it must be given here.
                entity.HasOne(s => s.MedicalRecordsApprover).WithMany(d => d.MedicalRecordApprovedReceptions).HasForeignKey(d => d.MedicalRecordsApprovedBy).OnDelete(DeleteBehavior.Restrict);
            });

            // SaleFactor's Doctor and PharmacyDoctor relationships are added by a later block. The
            // four relationships together make up its full mapping.
            _ = modelBuilder.Entity<SaleFactor>(entity =>
            {
                entity.HasOne(s => s.Assistant).WithMany(d => d.AssistantSaleFactors).HasForeignKey(d => d.AssistantId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.Secretary).WithMany(d => d.SecretarySaleFactors).HasForeignKey(d => d.SecretaryId).OnDelete(DeleteBehavior.Restrict);
            });

            // Two user roles and two warehouse roles, each with its own inverse collection. All
            // four are restricted, so neither a user nor a warehouse can be deleted while a
            // transfer references it.
            _ = modelBuilder.Entity<WarehouseTransfer>(entity =>
            {
                entity.HasOne(s => s.DeliveryUser).WithMany(d => d.WarehouseTransfersOfDeliveryUser).HasForeignKey(d => d.DeliveryUserId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.TransfereeUser).WithMany(d => d.WarehouseTransfersOfTransfereeUser).HasForeignKey(d => d.TransfereeUserId).OnDelete(DeleteBehavior.Restrict);
                // The key properties spell WareHouse with a capital H while the navigation reads
                // SourceWarehouse. Foreign keys are matched only through these lambdas, not by
                // name.
                entity.HasOne(s => s.SourceWarehouse).WithMany(d => d.WarehouseTransferOfSource).HasForeignKey(d => d.SourceWareHouseId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.DestinationWareHouse).WithMany(d => d.WarehouseTransferOfDestination).HasForeignKey(d => d.DestinationWareHouseId).OnDelete(DeleteBehavior.Restrict);
            });

            _ = modelBuilder.Entity<EncyclopediaOfDrugWords>(entity =>
            {
                // Declares the index on Word as explicitly nonclustered, which SQL Server honors
                // when creating it.
                _ = entity.HasIndex(e => e.Word).IsClustered(clustered: false);
            });

            // The contract refers to center tariffs in three roles (main, without-insurance, diff)
            // plus its insurance. No delete behavior is set, so conventional cascade or set-null
            // applies to each.
            _ = modelBuilder.Entity<InsuranceContract>(entity =>
            {
                entity.HasOne(s => s.MainCenterTariff).WithMany(d => d.MainInsuranceContracts).HasForeignKey(d => d.MainCenterTariffId);
                entity.HasOne(s => s.WithoutInsuranceCenterTariff).WithMany(d => d.WithoutInsuranceContracts).HasForeignKey(d => d.WithoutInsuranceCenterTariffId);
                entity.HasOne(s => s.DiffCenterTariff).WithMany(d => d.DiffInsuranceContracts).HasForeignKey(d => d.DiffCenterTariffId);
                entity.HasOne(s => s.Insurance).WithMany(d => d.InsuranceContracts).HasForeignKey(d => d.InsuranceId);
            });

            // Parent and Member both point into the same principal table. Restrict stops deletion
            // of either side while a family link references it.
            _ = modelBuilder.Entity<Family>(entity =>
            {
                entity.HasOne(x => x.Parent).WithMany(x => x.Parents).HasForeignKey(x => x.ParentId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(x => x.Member).WithMany(x => x.FamilyMembers).HasForeignKey(x => x.MemberId).OnDelete(DeleteBehavior.Restrict);
            });

            _ = modelBuilder.Entity<MedicalTest>(entity =>
            {
                // A plain non-unique index on Title, presumably for lookups by title.
                entity.HasIndex(x => x.Title);
            });

            _ = modelBuilder.Entity<DoctorMedicalTest>(entity =>
            {
                // Together with the four restricted relationships, the unique index makes each
                // combination of clinic, office, doctor and test occur at most once.
                entity.HasIndex(x => new { x.ClinicId, x.OfficeId, x.DoctorId, x.MedicalTestId }).IsUnique();
                entity.HasOne(x => x.Clinic).WithMany(x => x.DoctorMedicalTest).HasForeignKey(x => x.ClinicId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(x => x.Office).WithMany(x => x.DoctorMedicalTest).HasForeignKey(x => x.OfficeId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(x => x.Doctor).WithMany(x => x.DoctorMedicalTest).HasForeignKey(x => x.DoctorId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(x => x.MedicalTest).WithMany(x => x.DoctorMedicalTest).HasForeignKey(x => x.MedicalTestId).OnDelete(DeleteBehavior.Restrict);
            });

            // Only the relationship is set here. The owned collections of this entity
            // (MonthSalary, Surplusages, Deductions, Services) are configured further down.
            _ = modelBuilder.Entity<SecretarySalarySetting>(entity =>
            {
                entity.HasOne(x => x.Secretary).WithMany(x => x.SecretarySalarySettings).HasForeignKey(x => x.SecretaryId);
            });
            // The inverse collection on the assistant is named AssistantSalarySetting in the
            // singular. This must match the navigation's actual name.
            _ = modelBuilder.Entity<AssistantSalarySetting>(entity =>
            {
                entity.HasOne(x => x.Assistant).WithMany(x => x.AssistantSalarySetting).HasForeignKey(x => x.AssistantId);
            });


            _ = modelBuilder.Entity<Drugs>(entity =>
            {
                // Each index gets an explicit name instead of the conventional IX_Drugs_... name.
                // Migrations and any raw SQL referring to these names depend on them.
                entity.HasIndex(x => x.ERX, "IX_ERX");
                entity.HasIndex(x => x.Comment, "IX_Comment");
                entity.HasIndex(x => x.GenericCode, "IX_GenericCode");
            });


            _ = modelBuilder.Entity<WareHouseRelease>(entity =>
            {
                // Receiver and releaser are both users. Each relationship is restricted, so a user
                // with release records cannot be deleted.
                entity.HasOne(s => s.Receiver).WithMany(d => d.WareHouseUserReceives).HasForeignKey(d => d.ReceiverId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.Releaser).WithMany(d => d.WareHouseUserReleases).HasForeignKey(d => d.ReleaserId).OnDelete(DeleteBehavior.Restrict);
            });

            _ = modelBuilder.Entity<Office>(entity =>
            {
                // When an insert leaves UniqeId to the database, SQL Server fills it with NEWID().
                // EF Core treats the column as store-generated and reads the value back after
                // saving.
                _ = entity.Property(x => x.UniqeId).HasDefaultValueSql("NEWID()");
            });

            // Clinic gets the same NEWID() default here. Its SiamIds collection is mapped later as
            // JSON on the same entity.
            _ = modelBuilder.Entity<Clinic>(entity =>
            {
                _ = entity.Property(x => x.UniqeId).HasDefaultValueSql("NEWID()");
            });

            // Deliverer and Grabber use DeliveredBy and GrabbedBy as keys, with named inverses.
            // ResultSubmitter and StatusChanger have no inverse collection, so WithMany() is left
            // empty.
            _ = modelBuilder.Entity<DoneService>(entity =>
            {
                entity.HasOne(s => s.Deliverer).WithMany(d => d.DeliveredServices).HasForeignKey(d => d.DeliveredBy).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.Grabber).WithMany(d => d.GrabbedServices).HasForeignKey(d => d.GrabbedBy).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.ResultSubmitter).WithMany().HasForeignKey(d => d.ResultSubmitterUserId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.StatusChanger).WithMany().HasForeignKey(d => d.StatusChangerUserId).OnDelete(DeleteBehavior.Restrict);
            });

            //owened configuration
            _ = modelBuilder.Entity<CenterSetting>().OwnsMany(b => b.ReceptionReceipt, b => b.ToJson());
            // ToJson stores the owned object or collection as a single JSON column on the owner's
            // row rather than in its own table. Querying and updating go through the owner only.
            _ = modelBuilder.Entity<CenterSetting>().OwnsOne(b => b.Lab, b => b.ToJson());
            _ = modelBuilder.Entity<CenterSetting>().OwnsMany(b => b.AccountDocumentCodingSettings, b => b.ToJson());
            _ = modelBuilder.Entity<CenterSetting>().OwnsMany(b => b.ReceptionSetting, b => b.ToJson());
            _ = modelBuilder.Entity<DoctorSetting>().OwnsOne(b => b.DoctorVitalSign, b => b.ToJson());
            // ReceptionIds on a bank transaction is kept as JSON too. There is no real foreign key
            // to receptions, so the database does not check these ids.
            _ = modelBuilder.Entity<BankTransaction>().OwnsMany(b => b.ReceptionIds, b => b.ToJson());
            // Clinic is configured again here. This block only adds the JSON-owned SiamIds
            // collection next to the NEWID() default set earlier.
            _ = modelBuilder.Entity<Clinic>().OwnsMany(b => b.SiamIds, b => b.ToJson());
            // The modules and their names are kept as one JSON value in the expertise's row.
            _ = modelBuilder.Entity<Expertise>().Property(x => x.SpecializedModules).HasConversion(
                v => System.Text.Json.JsonSerializer.Serialize(v, (System.Text.Json.JsonSerializerOptions)null),
                v => System.Text.Json.JsonSerializer.Deserialize<Dictionary<SpecializedDoctorModules, string>>(v, (System.Text.Json.JsonSerializerOptions)null));




            // Adds two more restricted relationships to SaleFactor on top of the Assistant and
            // Secretary ones set above.
            _ = modelBuilder.Entity<SaleFactor>(entity =>
            {
                entity.HasOne(s => s.Doctor).WithMany(d => d.SaleFactors).HasForeignKey(d => d.DoctorId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.PharmacyDoctor).WithMany(d => d.PharmacyFactors).HasForeignKey(d => d.PharmacyDoctorId).OnDelete(DeleteBehavior.Restrict);
            });

            // Same NEWID() database default as Office and Clinic, but on a property spelled
            // UniqueId.
            _ = modelBuilder.Entity<CenterAssistantShiftRange>(entity =>
            {
                _ = entity.Property(x => x.UniqueId).HasDefaultValueSql("NEWID()");
            });

            // A complex property is stored as columns of the UserDetail table itself, not as a
            // separate table or JSON. The explicit column names prefix each field with EvraFen_.
            _ = modelBuilder.Entity<UserDetail>().ComplexProperty(x => x.EvraFen, b =>
            {
                // Marks the complex value as required, so EF Core expects UserDetail to always
                // carry an instance of it.
                b.IsRequired();
                // The username column is capped at 100 characters and the login ticket below at
                // 1000. Longer values are rejected when saving.
                _ = b.Property(x => x.Username).HasColumnName("EvraFen_Username").HasMaxLength(100);
                _ = b.Property(x => x.LoginTicket).HasColumnName("EvraFen_LoginTicket").HasMaxLength(1000);
                _ = b.Property(x => x.LoginTicketCreateDate).HasColumnName("EvraFen_LoginTicketCreateDate");
            });


            // Options of a health info attribute and details of a delivered prescription are each
            // saved as a JSON column on their owner.
            _ = modelBuilder.Entity<GeneralHealthInfoAttribute>().OwnsMany(b => b.Options, b => b.ToJson());
            _ = modelBuilder.Entity<TaminDeliveredPrescribtionV1>().OwnsMany(b => b.Details, b => b.ToJson());




            // The owned column tree is nested three levels deep: columns, their children, and
            // those children's children. Because the root is mapped with ToJson, all levels are
            // stored inside the same JSON document.
            _ = modelBuilder.Entity<DynamicReport>().OwnsMany(b => b.Columns, b =>
            {
                b.ToJson();
                // Nested OwnsMany under a JSON owner becomes a JSON array within the parent
                // element. It does not get a table of its own.
                b.OwnsMany(x => x.Children, cb =>
                {
                    _ = cb.OwnsMany(ch => ch.Children);
                });
            });
            // Mirrors the DynamicReport column mapping, so report settings and reports keep
            // columns in the same three-level JSON shape.
            _ = modelBuilder.Entity<DynamicReportSetting>().OwnsMany(b => b.Columns, b =>
            {
                b.ToJson();
                b.OwnsMany(x => x.Children, cb =>
                {
                    _ = cb.OwnsMany(ch => ch.Children);
                });
            });
            // Extra rows and their cells form a second JSON column on DynamicReportSetting,
            // separate from the Columns JSON.
            _ = modelBuilder.Entity<DynamicReportSetting>().OwnsMany(b => b.Additional_Rows, b =>
            {
                b.ToJson();
                b.OwnsMany(x => x.Cells);
            });

            // A formula belongs to a service detail through a required ServiceDetailId and owns a
            // list of nodes in the node table. Deleting a formula deletes its nodes in the
            // database.
            _ = modelBuilder.Entity<ServiceDetailFormula>(cfg =>
            {
                _ = cfg.ToTable("ServiceDetailFormulas");
                _ = cfg.HasKey(f => f.Id);
                _ = cfg.Property(f => f.ServiceDetailId).IsRequired();
                // The relationship is configured from the formula side with HasMany/WithOne. It
                // names the nodes' ServiceDetailFormulaId as the key.
                _ = cfg.HasMany(f => f.Nodes)
                .WithOne(n => n.Formula)
                .HasForeignKey(n => n.ServiceDetailFormulaId)
                // این DeleteBehavior.Cascade کار می‌کند چون والد (Formula) و تمام فرزندان مستقیم (nodes) 
                // در همان TPH هستند و SQL Server تداخلی ندارد (فقط یک جدول داریم که مربوط به Order هست و لیست ریشه فرمول است)
                .OnDelete(DeleteBehavior.Cascade);
            });

            // All node subtypes share the ServiceDetailFormulaNodes table, table-per-hierarchy.
            // Columns belonging to only one subtype are null on the other subtypes' rows.
            _ = modelBuilder.Entity<FormulaNode>(cfg =>
            {
                _ = cfg.ToTable("ServiceDetailFormulaNodes");
                _ = cfg.HasKey(n => n.Id);
                // configure polymorphic discriminator on the base node type
                _ = cfg.Property(n => n.NodeType).IsRequired();
                // Order is required on every node, so each node row carries a position within its
                // formula.
                _ = cfg.Property(n => n.Order).IsRequired();

                // The existing NodeType property is the discriminator. Rows with Operand, Constant
                // or Operator load as OperandNode, ConstantNode or OperatorNode. Adding a subtype
                // needs a new enum value and HasValue line here, or its rows cannot be
                // materialized.
                _ = cfg.HasDiscriminator<FormulaNodeType>("NodeType")
                    .HasValue<OperandNode>(FormulaNodeType.Operand)
                    .HasValue<ConstantNode>(FormulaNodeType.Constant)
                    .HasValue<OperatorNode>(FormulaNodeType.Operator);
            });

            // Each owned collection mapped with ToTable gets its own table, keyed to the owner,
            // with rows that live and die with the owning setting. The inner HasOne links each row
            // to a shared salary item that the owner does not own.
            _ = modelBuilder.Entity<DoctorSalarySetting>().OwnsMany(x => x.MonthSalary, o =>
            {
                _ = o.ToTable("DoctorSalarySettingPerMonth");
                _ = o.HasOne(x => x.MonthlySalaryItem).WithMany()
                  .HasForeignKey(x => x.MonthlySalaryItemId);
            });
            // Assistant per-month salaries use the same owned-table pattern in their own table.
            _ = modelBuilder.Entity<AssistantSalarySetting>().OwnsMany(x => x.MonthSalary, o =>
            {
                _ = o.ToTable("AssistantSalarySettingPerMonth");
                _ = o.HasOne(x => x.MonthlySalaryItem).WithMany()
                  .HasForeignKey(x => x.MonthlySalaryItemId);
            });
            // Employee settings own three collections, each in its own table: per-month salaries,
            // surplusages and deductions. Each row references a shared catalog item.
            _ = modelBuilder.Entity<EmployeeSalarySetting>().OwnsMany(x => x.MonthSalary, o =>
            {
                _ = o.ToTable("EmployeeSalarySettingPerMonth");
                _ = o.HasOne(x => x.MonthlySalaryItem).WithMany()
                  .HasForeignKey(x => x.MonthlySalaryItemId);
            });
            // The surplusage reference has no inverse collection and no delete behavior, so EF
            // Core conventions decide what happens when a referenced surplusage is deleted.
            _ = modelBuilder.Entity<EmployeeSalarySetting>().OwnsMany(x => x.Surplusages, o =>
            {
                _ = o.ToTable("EmployeeSurplusages");
                _ = o.HasOne(x => x.Surplusage).WithMany()
                  .HasForeignKey(x => x.SurplusageId);
            });
            _ = modelBuilder.Entity<EmployeeSalarySetting>().OwnsMany(x => x.Deductions, o =>
            {
                _ = o.ToTable("EmployeeDeductions");
                _ = o.HasOne(x => x.Deduction).WithMany()
                  .HasForeignKey(x => x.DeductionId);
            });
            // Secretary settings own four collections: per-month salaries, surplusages, deductions
            // and center services, the last mapped further down.
            _ = modelBuilder.Entity<SecretarySalarySetting>().OwnsMany(x => x.MonthSalary, o =>
            {
                _ = o.ToTable("SecretarySalarySettingPerMonth");
                _ = o.HasOne(x => x.MonthlySalaryItem).WithMany()
                  .HasForeignKey(x => x.MonthlySalaryItemId);
            });
            _ = modelBuilder.Entity<SecretarySalarySetting>().OwnsMany(x => x.Surplusages, o =>
            {
                _ = o.ToTable("SecretarySurplusages");
                _ = o.HasOne(x => x.Surplusage).WithMany()
                  .HasForeignKey(x => x.SurplusageId);
            });
            _ = modelBuilder.Entity<SecretarySalarySetting>().OwnsMany(x => x.Deductions, o =>
            {
                _ = o.ToTable("SecretaryDeductions");
                _ = o.HasOne(x => x.Deduction).WithMany()
                  .HasForeignKey(x => x.DeductionId);
            });


            // A material refers to unit types twice, for its main unit and its sub-unit. Each
            // relationship names its own inverse collection so the two stay distinct.
            _ = modelBuilder.Entity<Material>(entity =>
            {
                entity.HasOne(s => s.MaterialUnitType).WithMany(d => d.Materials).HasForeignKey(d => d.MaterialUnitTypeId);
                entity.HasOne(s => s.SubUnitType).WithMany(d => d.SubUnitMaterials).HasForeignKey(d => d.SubUnitTypeId);
            });

            // The fourth owned collection of secretary settings stores service references in
            // SecretaryCenterServices.
            _ = modelBuilder.Entity<SecretarySalarySetting>().OwnsMany(x => x.Services, o =>
            {
                _ = o.ToTable("SecretaryCenterServices");
                _ = o.HasOne(x => x.ServiceDetail).WithMany()
                  .HasForeignKey(x => x.ServiceDetailId);
            });


            // A financial confirmation owns rows listing receptions and banks. NoAction on both
            // references means deleting a listed reception or bank is refused while a confirmation
            // row points at it.
            _ = modelBuilder.Entity<ReceptionFinancialConfirmation>().OwnsMany(x => x.Receptions, o =>
            {
                _ = o.ToTable("ReceptionFinancialConfirmationReceptions");
                _ = o.HasOne(x => x.Reception).WithMany()
                .HasForeignKey(x => x.ReceptionId).OnDelete(DeleteBehavior.NoAction);
            });
            _ = modelBuilder.Entity<ReceptionFinancialConfirmation>().OwnsMany(x => x.Banks, o =>
            {
                _ = o.ToTable("ReceptionFinancialConfirmationBanks");
                _ = o.HasOne(x => x.Bank).WithMany()
                .HasForeignKey(x => x.BankId).OnDelete(DeleteBehavior.NoAction);
            });
            // Role groups own their role assignments in RoleGroupRoles, one row per role
            // referenced by RoleId.
            _ = modelBuilder.Entity<RoleGroup>().OwnsMany(x => x.Roles, o =>
            {
                _ = o.ToTable("RoleGroupRoles");
                _ = o.HasOne(x => x.Role).WithMany().HasForeignKey(x => x.RoleId);
            });

            // This second Reception block adds the doctor and technical doctor relationships to
            // the six user roles configured earlier.
            _ = modelBuilder.Entity<Reception>(entity =>
            {
                entity.HasOne(s => s.Doctor).WithMany(d => d.Receptions).HasForeignKey(d => d.DoctorId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(s => s.TechnicalDoctor).WithMany(d => d.TechnicalReceptions).HasForeignKey(d => d.TechnicalDoctorId).OnDelete(DeleteBehavior.Restrict);
            });



            // Reminders and their tracking entries use conventional delete behavior. Whether
            // deleting a patient cascades through reminders to tracking depends on whether these
            // keys are required.
            _ = modelBuilder.Entity<PatientReminder>(entity =>
            {
                entity.HasOne(s => s.Patient).WithMany(d => d.PatientReminders).HasForeignKey(d => d.PatientId);
            });
            _ = modelBuilder.Entity<PatientReminderTracking>(entity =>
            {
                entity.HasOne(s => s.PatientReminder).WithMany(d => d.PatientReminderTrackings).HasForeignKey(d => d.PatientReminderId);
            });

            // Image groups, Salamat sessions and vital signs each point at a patient and a doctor.
            // All of these are restricted, so neither can be deleted while such rows exist.
            _ = modelBuilder.Entity<RelatedImageGroup>(entity =>
            {
                entity.HasOne(p => p.Patient).WithMany(p => p.RelatedImageGroups)
                      .HasForeignKey(p => p.PatientId).OnDelete(DeleteBehavior.Restrict);

                entity.HasOne(p => p.Doctor).WithMany(p => p.RelatedImageGroups)
                      .HasForeignKey(p => p.DoctorId).OnDelete(DeleteBehavior.Restrict);
            });

            _ = modelBuilder.Entity<SalamatPatientSession>(entity =>
            {
                entity.HasOne(p => p.Patient).WithMany(p => p.SalamatPatientSession)
                      .HasForeignKey(p => p.PatientId).OnDelete(DeleteBehavior.Restrict);

                entity.HasOne(p => p.Doctor).WithMany(p => p.SalamatPatientSession)
                      .HasForeignKey(p => p.DoctorId).OnDelete(DeleteBehavior.Restrict);
            });

            _ = modelBuilder.Entity<VitalSign>(entity =>
            {
                entity.HasOne(p => p.Patient).WithMany(p => p.VitalSigns).
                      HasForeignKey(p => p.PatientId).OnDelete(DeleteBehavior.Restrict);

                entity.HasOne(p => p.Doctor).WithMany(p => p.VitalSigns).
                      HasForeignKey(p => p.DoctorId).OnDelete(DeleteBehavior.Restrict);
            });

            // The doctor, assistant and service detail references have no inverse collections and
            // use NoAction. Deleting any of them is refused while share rows reference it.
            _ = modelBuilder.Entity<DoctorShareOfAssistantService>(entity =>
            {
                entity.HasOne(p => p.Doctor)
                      .WithMany()
                      .HasForeignKey(p => p.DoctorId)
                      .OnDelete(DeleteBehavior.NoAction);

                entity.HasOne(p => p.Assistant).
                      WithMany().
                      HasForeignKey(p => p.AssistantId).
                      OnDelete(DeleteBehavior.NoAction);

                entity.HasOne(p => p.ServiceDetail).
                      WithMany().
                      HasForeignKey(p => p.ServiceDetailId).
                      OnDelete(DeleteBehavior.NoAction);

                // The check constraint requires exactly one of OfficeId and ClinicId on every row.
                // A row with both set, or with neither, is rejected. The SQL names columns
                // directly, so renaming those properties means updating this text.
                _ = entity.HasCheckConstraint("CK_DoctorShare_OnlyOneLocation", "(OfficeId IS NOT NULL AND ClinicId IS NULL) OR (OfficeId IS NULL AND ClinicId IS NOT NULL)");

                // The two filtered unique indexes split uniqueness by location. Office rows are
                // unique per doctor, assistant, service detail and office. For example, a second
                // row (5, 7, 9, office 3) fails, while (5, 7, 9, clinic 3) is checked only by the
                // clinic index below.
                _ = entity.HasIndex(x => new { x.DoctorId, x.AssistantId, x.ServiceDetailId, x.OfficeId })
                .IsUnique()
                .HasFilter("[OfficeId] IS NOT NULL");

                _ = entity.HasIndex(x => new { x.DoctorId, x.AssistantId, x.ServiceDetailId, x.ClinicId })
                     .IsUnique()
                     .HasFilter("[ClinicId] IS NOT NULL");
            });

            // The device reference uses NoAction with no inverse. The shift range keeps a Devices
            // collection and cannot be deleted while devices are attached.
            _ = modelBuilder.Entity<ServiceDeviceShiftRangeDevice>(entity =>
            {
                entity.HasOne(p => p.ServiceDevice).WithMany().HasForeignKey(p => p.ServiceDeviceId).OnDelete(DeleteBehavior.NoAction);
                entity.HasOne(p => p.ServiceDeviceShiftRange).WithMany(p => p.Devices).HasForeignKey(p => p.ServiceDeviceShiftRangeId).OnDelete(DeleteBehavior.Restrict);
            });

            // Log entries link to their creator through CreatorId and to their treatment period.
            // Both are restricted, so a period with logs cannot be deleted.
            _ = modelBuilder.Entity<TreatmentPeriodLog>(entity =>
            {
                entity.HasOne(p => p.User).WithMany(p => p.TreatmentPeriodLogs).HasForeignKey(p => p.CreatorId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.TreatmentPeriod).WithMany(p => p.Logs).HasForeignKey(p => p.TreatmentPeriodId).OnDelete(DeleteBehavior.Restrict);
            });

            // Auto-add entries tie a doctor to a doctor center service. Both sides are restricted.
            _ = modelBuilder.Entity<AutoAddDoctorCenterService>(entity =>
            {
                entity.HasOne(p => p.Doctor).WithMany(p => p.AutoAddDoctorCenterServices).HasForeignKey(p => p.DoctorId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.DoctorCenterService).WithMany(p => p.AutoAddDoctorCenterServices).HasForeignKey(p => p.DoctorCenterServiceId).OnDelete(DeleteBehavior.Restrict);
            });

            // Text lab values are restricted against both their laboratory group and their
            // patient.
            _ = modelBuilder.Entity<TextLaboratoryValue>(entity =>
            {
                entity.HasOne(p => p.LaboratoryGroup).WithMany(p => p.TextLaboratoryValues).HasForeignKey(p => p.LaboratoryGroupId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.Patient).WithMany(p => p.TextLaboratoryValues).HasForeignKey(p => p.PatientId).OnDelete(DeleteBehavior.Restrict);
            });

            // A waiting visit's queue slot is a DoctorReserveTime reached through QueueId. That
            // relationship and the assistant one use NoAction without an inverse collection.
            _ = modelBuilder.Entity<WaitingVisit>(entity =>
            {
                entity.HasOne(p => p.Doctor).WithMany(p => p.WaitingVisits).HasForeignKey(p => p.DoctorId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.Assistant).WithMany().HasForeignKey(p => p.AssistantId).OnDelete(DeleteBehavior.NoAction);
                entity.HasOne(p => p.Reception).WithMany(p => p.WaitingVisits).HasForeignKey(p => p.ReceptionId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.Patient).WithMany(p => p.WaitingVisits).HasForeignKey(p => p.PatientId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.DoctorReserveTime).WithMany().HasForeignKey(p => p.QueueId).OnDelete(DeleteBehavior.NoAction);
            });

            // Wallet transactions reference a wallet, reception and bank with named inverses, and
            // a creator and reserve time without. All five forbid deleting a referenced row.
            _ = modelBuilder.Entity<WalletTransaction>(entity =>
            {
                entity.HasOne(p => p.Wallet).WithMany(p => p.Transactions).HasForeignKey(p => p.WalletId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.Creator).WithMany().HasForeignKey(p => p.CreatorId).OnDelete(DeleteBehavior.NoAction);
                entity.HasOne(p => p.Reception).WithMany(p => p.WalletTransactions).HasForeignKey(p => p.ReceptionId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.DoctorReserveTime).WithMany().HasForeignKey(p => p.DoctorReserveTimeId).OnDelete(DeleteBehavior.NoAction);
                entity.HasOne(p => p.Bank).WithMany(p => p.WalletTransactions).HasForeignKey(p => p.BankId).OnDelete(DeleteBehavior.Restrict);
            });

            // Consultant messages are restricted against their online consultant.
            _ = modelBuilder.Entity<OnlineConsultantMessage>(entity =>
            {
                entity.HasOne(p => p.OnlineConsultant).WithMany(p => p.OnlineConsultantMessages).HasForeignKey(p => p.OnlineConsultantId).OnDelete(DeleteBehavior.Restrict);
            });

            // Status logs and steps hang off DoneService through StatusLogs and Steps. Neither a
            // done service nor the users and step definitions they reference can be deleted while
            // these rows exist.
            _ = modelBuilder.Entity<DoneServiceStatusLog>(entity =>
            {
                entity.HasOne(p => p.Creator).WithMany().HasForeignKey(p => p.CreatorId).OnDelete(DeleteBehavior.NoAction);
                entity.HasOne(p => p.DoneService).WithMany(p => p.StatusLogs).HasForeignKey(p => p.DoneServiceId).OnDelete(DeleteBehavior.Restrict);
            });

            _ = modelBuilder.Entity<DoneServiceStep>(entity =>
            {
                entity.HasOne(p => p.DoneService).WithMany(p => p.Steps).HasForeignKey(p => p.DoneServiceId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.DoneBy).WithMany().HasForeignKey(p => p.DoneById).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.ServiceDetailStep).WithMany().HasForeignKey(p => p.ServiceDetailStepId).OnDelete(DeleteBehavior.Restrict);
            });

            // User settlements link a done service to a doctor fee, both restricted.
            _ = modelBuilder.Entity<DoneServiceUserSettlement>(entity =>
            {
                entity.HasOne(p => p.DoneService).WithMany(p => p.UserSettlements).HasForeignKey(p => p.DoneServiceId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.DoctorFee).WithMany(p => p.DoneServiceUserSettlements).HasForeignKey(p => p.DoctorFeeId).OnDelete(DeleteBehavior.Restrict);
            });

            // Medical record logs point at a reception, a done service and the changing user with
            // NoAction and no inverse collection. This keeps these models free of a log
            // collection.
            _ = modelBuilder.Entity<MedicalRecordLog>(entity =>
            {
                entity.HasOne(p => p.Reception).WithMany().HasForeignKey(p => p.ReceptionId).OnDelete(DeleteBehavior.NoAction);
                entity.HasOne(p => p.DoneService).WithMany().HasForeignKey(p => p.DoneServiceId).OnDelete(DeleteBehavior.NoAction);
                entity.HasOne(p => p.ChangedBy).WithMany().HasForeignKey(p => p.ChangedById).OnDelete(DeleteBehavior.NoAction);
            });

            // The report type key is the property ReportType, which refers to
            // ParaClinicReportType. Template and DoneService keep named inverse collections, while
            // the type and creator do not.
            _ = modelBuilder.Entity<ParaClinicReport>(entity =>
            {
                entity.HasOne(p => p.DoneService).WithMany(p => p.ParaClinicReports).HasForeignKey(p => p.DoneServiceId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.ParaClinicReportType).WithMany().HasForeignKey(p => p.ReportType).OnDelete(DeleteBehavior.NoAction);
                entity.HasOne(p => p.Template).WithMany(p => p.ParaClinicReports).HasForeignKey(p => p.TemplateId).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne(p => p.Creator).WithMany().HasForeignKey(p => p.CreatorId).OnDelete(DeleteBehavior.NoAction);
            });

            // Returning the same builder lets the caller chain further configuration after this
            // call.
            return modelBuilder;
        }

    }
}
