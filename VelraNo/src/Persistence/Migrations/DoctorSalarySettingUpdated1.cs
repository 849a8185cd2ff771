/*
 * Moves the per-shift amount columns of the doctor and assistant salary setting tables from the
 * ShiftsFixedAmount_ prefix to the WorkedShift_ prefix, and adds a nullable per-shift count column
 * beside each amount. Up renames the columns first and then adds the new ones. Down drops the
 * added columns and then reverses each rename, so running Up and then Down leaves the amount
 * columns and their data as they were. The identifier in the Migration attribute places this
 * migration among the context's other migrations.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251213081502_DoctorSalarySettingUpdated1")]
    public partial class DoctorSalarySettingUpdated1 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // RenameColumn keeps each column's stored values, whereas dropping and re-adding the
            // column under the new name would discard existing amounts.
            migrationBuilder.RenameColumn(
                name: "ShiftsFixedAmount_NightAmount",
                table: "DoctorSalarySettings",
                newName: "WorkedShift_NightAmount");

            migrationBuilder.RenameColumn(
                name: "ShiftsFixedAmount_MorningAmount",
                table: "DoctorSalarySettings",
                newName: "WorkedShift_MorningAmount");

            migrationBuilder.RenameColumn(
                name: "ShiftsFixedAmount_EveningAmount",
                table: "DoctorSalarySettings",
                newName: "WorkedShift_EveningAmount");

            // The assistant table name is singular while the doctor table name is plural. Each
            // string must match the table exactly as it exists in the database, or the rename
            // fails when the migration runs.
            migrationBuilder.RenameColumn(
                name: "ShiftsFixedAmount_NightAmount",
                table: "AssistantSalarySetting",
                newName: "WorkedShift_NightAmount");

            migrationBuilder.RenameColumn(
                name: "ShiftsFixedAmount_MorningAmount",
                table: "AssistantSalarySetting",
                newName: "WorkedShift_MorningAmount");

            migrationBuilder.RenameColumn(
                name: "ShiftsFixedAmount_EveningAmount",
                table: "AssistantSalarySetting",
                newName: "WorkedShift_EveningAmount");

            // The count columns are nullable and have no default, so the add succeeds on tables
            // that already hold rows and every existing row gets NULL rather than zero. For
            // example, a doctor row present before this migration reads NULL in all three count
            // columns until something writes to them.
            migrationBuilder.AddColumn<int>(
                name: "WorkedShift_EveningShiftCount",
                table: "DoctorSalarySettings",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "WorkedShift_MorningShiftCount",
                table: "DoctorSalarySettings",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "WorkedShift_NightShiftCount",
                table: "DoctorSalarySettings",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "WorkedShift_EveningShiftCount",
                table: "AssistantSalarySetting",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "WorkedShift_MorningShiftCount",
                table: "AssistantSalarySetting",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "WorkedShift_NightShiftCount",
                table: "AssistantSalarySetting",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the count columns discards any values written to them after Up ran. Only
            // the renamed amount columns keep their data through a rollback.
            migrationBuilder.DropColumn(
                name: "WorkedShift_EveningShiftCount",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_MorningShiftCount",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightShiftCount",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_EveningShiftCount",
                table: "AssistantSalarySetting");

            migrationBuilder.DropColumn(
                name: "WorkedShift_MorningShiftCount",
                table: "AssistantSalarySetting");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightShiftCount",
                table: "AssistantSalarySetting");

            // Each rename here is the exact inverse of one in Up on the same table, mapping the
            // WorkedShift_ name back to the ShiftsFixedAmount_ name. A column name changed in one
            // method must be changed in the other too.
            migrationBuilder.RenameColumn(
                name: "WorkedShift_NightAmount",
                table: "DoctorSalarySettings",
                newName: "ShiftsFixedAmount_NightAmount");

            migrationBuilder.RenameColumn(
                name: "WorkedShift_MorningAmount",
                table: "DoctorSalarySettings",
                newName: "ShiftsFixedAmount_MorningAmount");

            migrationBuilder.RenameColumn(
                name: "WorkedShift_EveningAmount",
                table: "DoctorSalarySettings",
                newName: "ShiftsFixedAmount_EveningAmount");

            // The assistant table's three renames mirror the doctor table's renames above, in the
            // same night, morning, evening order that Up uses.
            migrationBuilder.RenameColumn(
                name: "WorkedShift_NightAmount",
                table: "AssistantSalarySetting",
                newName: "ShiftsFixedAmount_NightAmount");

            migrationBuilder.RenameColumn(
                name: "WorkedShift_MorningAmount",
                table: "AssistantSalarySetting",
                newName: "ShiftsFixedAmount_MorningAmount");

            migrationBuilder.RenameColumn(
                name: "WorkedShift_EveningAmount",
                table: "AssistantSalarySetting",
                newName: "ShiftsFixedAmount_EveningAmount");
        }
    }
}
