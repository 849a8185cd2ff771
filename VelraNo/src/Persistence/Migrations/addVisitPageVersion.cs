/*
 * Entity Framework Core migration that adds a nullable integer VisitPageVersion column to
 * CenterSettings and changes the delete behaviour of eight foreign keys on
 * DoneServiceUserSettlements, MedicalRecordLogs and ParaClinicReports. Up and Down follow the same
 * order: drop the eight constraints, add or drop the column, then re-create the constraints under
 * their original names with the other side's delete rules. Up moves every key away from cascading
 * deletes, and Down puts the cascades back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
#nullable disable
namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20260609102517_add-VisitPageVersion")]
public partial class addVisitPageVersion : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Each constraint is dropped before it is re-added further down under the same name.
        // Re-adding it while the old one still exists would fail on the duplicate name, so this
        // block must stay ahead of the AddForeignKey calls.
        migrationBuilder.DropForeignKey(
            name: "FK_DoneServiceUserSettlements_DoctorFees_DoctorFeeId",
            table: "DoneServiceUserSettlements");

        migrationBuilder.DropForeignKey(
            name: "FK_DoneServiceUserSettlements_DoneServices_DoneServiceId",
            table: "DoneServiceUserSettlements");

        migrationBuilder.DropForeignKey(
            name: "FK_MedicalRecordLogs_Receptions_ReceptionId",
            table: "MedicalRecordLogs");

        migrationBuilder.DropForeignKey(
            name: "FK_MedicalRecordLogs_Users_ChangedById",
            table: "MedicalRecordLogs");

        migrationBuilder.DropForeignKey(
            name: "FK_ParaClinicReports_DoneServices_DoneServiceId",
            table: "ParaClinicReports");

        migrationBuilder.DropForeignKey(
            name: "FK_ParaClinicReports_ParaClinicReportTemplates_TemplateId",
            table: "ParaClinicReports");

        migrationBuilder.DropForeignKey(
            name: "FK_ParaClinicReports_ParaClinicReportTypes_ReportType",
            table: "ParaClinicReports");

        migrationBuilder.DropForeignKey(
            name: "FK_ParaClinicReports_Users_CreatorId",
            table: "ParaClinicReports");

        // Because the column is nullable, existing CenterSettings rows get NULL and no default
        // value is needed for the column to be added to a table that already holds data.
        migrationBuilder.AddColumn<int>(
            name: "VisitPageVersion",
            table: "CenterSettings",
            type: "int",
            nullable: true);

        // Restrict replaces the cascade that Down restores. Deleting a DoctorFees row that a
        // settlement still references is now refused instead of removing the settlement with it.
        migrationBuilder.AddForeignKey(
            name: "FK_DoneServiceUserSettlements_DoctorFees_DoctorFeeId",
            table: "DoneServiceUserSettlements",
            column: "DoctorFeeId",
            principalTable: "DoctorFees",
            principalColumn: "Id",
            onDelete: ReferentialAction.Restrict);

        // The same change applies to DoneServices. A done service that still has settlement rows
        // can no longer be deleted until those rows are removed first.
        migrationBuilder.AddForeignKey(
            name: "FK_DoneServiceUserSettlements_DoneServices_DoneServiceId",
            table: "DoneServiceUserSettlements",
            column: "DoneServiceId",
            principalTable: "DoneServices",
            principalColumn: "Id",
            onDelete: ReferentialAction.Restrict);

        // No onDelete argument is given here, so the builder's default of NoAction applies.
        // Deleting a Receptions row is no longer carried through to its log rows, and a referenced
        // row blocks the delete.
        migrationBuilder.AddForeignKey(
            name: "FK_MedicalRecordLogs_Receptions_ReceptionId",
            table: "MedicalRecordLogs",
            column: "ReceptionId",
            principalTable: "Receptions",
            principalColumn: "Id");

        // This key also uses the default NoAction. A Users row referenced as ChangedById can no
        // longer take its log entries with it when it is deleted.
        migrationBuilder.AddForeignKey(
            name: "FK_MedicalRecordLogs_Users_ChangedById",
            table: "MedicalRecordLogs",
            column: "ChangedById",
            principalTable: "Users",
            principalColumn: "Id");

        // Restrict here means a DoneServices row that still has a ParaClinicReports entry cannot
        // be deleted. This mirrors the settlement key above.
        migrationBuilder.AddForeignKey(
            name: "FK_ParaClinicReports_DoneServices_DoneServiceId",
            table: "ParaClinicReports",
            column: "DoneServiceId",
            principalTable: "DoneServices",
            principalColumn: "Id",
            onDelete: ReferentialAction.Restrict);

        // TemplateId is the one key whose rule Down restores without an onDelete argument. Up
        // therefore tightens this key from the default NoAction to Restrict, rather than moving it
        // off a cascade.
        migrationBuilder.AddForeignKey(
            name: "FK_ParaClinicReports_ParaClinicReportTemplates_TemplateId",
            table: "ParaClinicReports",
            column: "TemplateId",
            principalTable: "ParaClinicReportTemplates",
            principalColumn: "Id",
            onDelete: ReferentialAction.Restrict);

        // ReportType and CreatorId fall back to the default NoAction. This replaces the Cascade
        // that Down re-creates for both keys.
        migrationBuilder.AddForeignKey(
            name: "FK_ParaClinicReports_ParaClinicReportTypes_ReportType",
            table: "ParaClinicReports",
            column: "ReportType",
            principalTable: "ParaClinicReportTypes",
            principalColumn: "Id");

        migrationBuilder.AddForeignKey(
            name: "FK_ParaClinicReports_Users_CreatorId",
            table: "ParaClinicReports",
            column: "CreatorId",
            principalTable: "Users",
            principalColumn: "Id");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down first drops the eight constraints that Up created, again by name, so that the
        // earlier definitions can be added back without a name clash.
        migrationBuilder.DropForeignKey(
            name: "FK_DoneServiceUserSettlements_DoctorFees_DoctorFeeId",
            table: "DoneServiceUserSettlements");

        migrationBuilder.DropForeignKey(
            name: "FK_DoneServiceUserSettlements_DoneServices_DoneServiceId",
            table: "DoneServiceUserSettlements");

        migrationBuilder.DropForeignKey(
            name: "FK_MedicalRecordLogs_Receptions_ReceptionId",
            table: "MedicalRecordLogs");

        migrationBuilder.DropForeignKey(
            name: "FK_MedicalRecordLogs_Users_ChangedById",
            table: "MedicalRecordLogs");

        migrationBuilder.DropForeignKey(
            name: "FK_ParaClinicReports_DoneServices_DoneServiceId",
            table: "ParaClinicReports");

        migrationBuilder.DropForeignKey(
            name: "FK_ParaClinicReports_ParaClinicReportTemplates_TemplateId",
            table: "ParaClinicReports");

        migrationBuilder.DropForeignKey(
            name: "FK_ParaClinicReports_ParaClinicReportTypes_ReportType",
            table: "ParaClinicReports");

        migrationBuilder.DropForeignKey(
            name: "FK_ParaClinicReports_Users_CreatorId",
            table: "ParaClinicReports");

        // Dropping the column discards any VisitPageVersion values stored since Up ran. Rolling
        // this migration back therefore loses that data.
        migrationBuilder.DropColumn(
            name: "VisitPageVersion",
            table: "CenterSettings");

        // The earlier rules were cascading. Deleting a DoctorFees or DoneServices row also deletes
        // every settlement row that references it.
        migrationBuilder.AddForeignKey(
            name: "FK_DoneServiceUserSettlements_DoctorFees_DoctorFeeId",
            table: "DoneServiceUserSettlements",
            column: "DoctorFeeId",
            principalTable: "DoctorFees",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade);

        migrationBuilder.AddForeignKey(
            name: "FK_DoneServiceUserSettlements_DoneServices_DoneServiceId",
            table: "DoneServiceUserSettlements",
            column: "DoneServiceId",
            principalTable: "DoneServices",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade);

        // Both log keys cascade again. Deleting a reception, or the user recorded in ChangedById,
        // removes the matching MedicalRecordLogs rows.
        migrationBuilder.AddForeignKey(
            name: "FK_MedicalRecordLogs_Receptions_ReceptionId",
            table: "MedicalRecordLogs",
            column: "ReceptionId",
            principalTable: "Receptions",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade);

        migrationBuilder.AddForeignKey(
            name: "FK_MedicalRecordLogs_Users_ChangedById",
            table: "MedicalRecordLogs",
            column: "ChangedById",
            principalTable: "Users",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade);

        migrationBuilder.AddForeignKey(
            name: "FK_ParaClinicReports_DoneServices_DoneServiceId",
            table: "ParaClinicReports",
            column: "DoneServiceId",
            principalTable: "DoneServices",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade);

        // TemplateId is re-created without onDelete, so it gets the default NoAction. It is the
        // only one of the eight keys that Down does not set to Cascade.
        migrationBuilder.AddForeignKey(
            name: "FK_ParaClinicReports_ParaClinicReportTemplates_TemplateId",
            table: "ParaClinicReports",
            column: "TemplateId",
            principalTable: "ParaClinicReportTemplates",
            principalColumn: "Id");

        // Deleting a ParaClinicReportTypes row or a Users row once again cascades to the
        // ParaClinicReports rows that reference it.
        migrationBuilder.AddForeignKey(
            name: "FK_ParaClinicReports_ParaClinicReportTypes_ReportType",
            table: "ParaClinicReports",
            column: "ReportType",
            principalTable: "ParaClinicReportTypes",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade);

        migrationBuilder.AddForeignKey(
            name: "FK_ParaClinicReports_Users_CreatorId",
            table: "ParaClinicReports",
            column: "CreatorId",
            principalTable: "Users",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade);
    }
}
