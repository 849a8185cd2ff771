/*
 * Rolls a database schema back through Entity Framework Core. Applying it forward changes nothing
 * because Up is empty, while Down removes three salary-setting tables and several shift,
 * holiday-financial and clinic/office columns, then restores an older shape of
 * AssistantCenterServices and creates SecretaryShareAmountSettings. Down runs as one ordered
 * sequence of builder operations: foreign keys first, then tables, indexes and columns, then
 * renames, and only at the end new tables, indexes and keys. Each step therefore finds the objects
 * it depends on already in place or already gone.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class UpdateSalarySetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The three foreign keys on AssistantCenterServices are dropped before their indexes
            // and columns, since SQL Server refuses to drop a column or index that a constraint
            // still uses.
            migrationBuilder.DropForeignKey(
                name: "FK_AssistantCenterServices_Clinics_ClinicId",
                table: "AssistantCenterServices");

            migrationBuilder.DropForeignKey(
                name: "FK_AssistantCenterServices_Offices_OfficeId",
                table: "AssistantCenterServices");

            migrationBuilder.DropForeignKey(
                name: "FK_AssistantCenterServices_ServiceDetails_ServiceDetailId",
                table: "AssistantCenterServices");

            // Dropping these tables removes their rows too, so any stored salary settings are
            // discarded on rollback.
            migrationBuilder.DropTable(
                name: "AssistantSalarySetting");

            migrationBuilder.DropTable(
                name: "DoctorSalarySettings");

            migrationBuilder.DropTable(
                name: "SecretarySalarySetting");

            // The ServiceDetailId index is not dropped alongside these two because it is renamed
            // further down rather than removed.
            migrationBuilder.DropIndex(
                name: "IX_AssistantCenterServices_ClinicId",
                table: "AssistantCenterServices");

            migrationBuilder.DropIndex(
                name: "IX_AssistantCenterServices_OfficeId",
                table: "AssistantCenterServices");

            // ShiftType is removed from every shift and shift-range table in the same pass, and
            // any values held there are lost.
            migrationBuilder.DropColumn(
                name: "ShiftType",
                table: "SecretaryShifts");

            migrationBuilder.DropColumn(
                name: "MedicalSystemCode",
                table: "Reagents");

            migrationBuilder.DropColumn(
                name: "ShiftType",
                table: "DoctorShifts");

            migrationBuilder.DropColumn(
                name: "HolidayDoctorFinancialAmount",
                table: "DoctorCenterServices");

            migrationBuilder.DropColumn(
                name: "HolidayDoctorFinancialPercent",
                table: "DoctorCenterServices");

            migrationBuilder.DropColumn(
                name: "ShiftType",
                table: "CenterSecretaryShiftRanges");

            migrationBuilder.DropColumn(
                name: "ShiftType",
                table: "CenterDoctorShiftRanges");

            migrationBuilder.DropColumn(
                name: "ShiftType",
                table: "CenterAssistantShiftRanges");

            migrationBuilder.DropColumn(
                name: "ShiftType",
                table: "AssistantShifts");

            // ClinicId and OfficeId can only be removed now that their foreign keys and indexes
            // were dropped above.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "AssistantCenterServices");

            migrationBuilder.DropColumn(
                name: "HolidayDoctorFinancialAmount",
                table: "AssistantCenterServices");

            migrationBuilder.DropColumn(
                name: "HolidayDoctorFinancialPercent",
                table: "AssistantCenterServices");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "AssistantCenterServices");

            // Renaming keeps the column's existing values, so each row's former ServiceDetailId
            // becomes its CenterServiceId without copying data.
            migrationBuilder.RenameColumn(
                name: "ServiceDetailId",
                table: "AssistantCenterServices",
                newName: "CenterServiceId");

            // The index is renamed so its name follows the IX_Table_Column pattern of the renamed
            // column, matching the other index names here.
            migrationBuilder.RenameIndex(
                name: "IX_AssistantCenterServices_ServiceDetailId",
                table: "AssistantCenterServices",
                newName: "IX_AssistantCenterServices_CenterServiceId");

            // The column is nullable, so existing Receptions rows need no default value when it is
            // added.
            migrationBuilder.AddColumn<string>(
                name: "RepresentativeDoctor",
                table: "Receptions",
                type: "nvarchar(max)",
                nullable: true);

            // Id is an identity column starting at 1 and stepping by 1. ClinicId and OfficeId are
            // nullable, so a row may point at a clinic, an office, neither or both, while
            // SecretaryId is required.
            migrationBuilder.CreateTable(
                name: "SecretaryShareAmountSettings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ClinicId = table.Column<int>(type: "int", nullable: true),
                    OfficeId = table.Column<int>(type: "int", nullable: true),
                    SecretaryId = table.Column<int>(type: "int", nullable: false),
                    CreatedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsActive = table.Column<int>(type: "int", nullable: false),
                    IsDailyFinanceDischargeAllowed = table.Column<bool>(type: "bit", nullable: false),
                    CentralSystemCooperationSalaryMembershipPercent = table.Column<float>(type: "real", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SecretaryShareAmountSettings", x => x.Id);
                    table.ForeignKey(
                        name: "FK_SecretaryShareAmountSettings_Clinics_ClinicId",
                        column: x => x.ClinicId,
                        principalTable: "Clinics",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_SecretaryShareAmountSettings_Offices_OfficeId",
                        column: x => x.OfficeId,
                        principalTable: "Offices",
                        principalColumn: "Id");
                    // Only this key cascades, so deleting a user deletes that secretary's settings
                    // rows. The clinic and office keys set no delete action, so deleting a clinic
                    // or office that rows still refer to is rejected.
                    table.ForeignKey(
                        name: "FK_SecretaryShareAmountSettings_Users_SecretaryId",
                        column: x => x.SecretaryId,
                        principalTable: "Users",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each foreign-key column gets its own index, and these can only be created once the
            // table exists.
            migrationBuilder.CreateIndex(
                name: "IX_SecretaryShareAmountSettings_ClinicId",
                table: "SecretaryShareAmountSettings",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_SecretaryShareAmountSettings_OfficeId",
                table: "SecretaryShareAmountSettings",
                column: "OfficeId");

            migrationBuilder.CreateIndex(
                name: "IX_SecretaryShareAmountSettings_SecretaryId",
                table: "SecretaryShareAmountSettings",
                column: "SecretaryId");

            // This key is added last because it names CenterServiceId, which exists only after the
            // rename above has run. Deleting a CenterServiceDetails row then also deletes the
            // AssistantCenterServices rows that point at it.
            migrationBuilder.AddForeignKey(
                name: "FK_AssistantCenterServices_CenterServiceDetails_CenterServiceId",
                table: "AssistantCenterServices",
                column: "CenterServiceId",
                principalTable: "CenterServiceDetails",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
