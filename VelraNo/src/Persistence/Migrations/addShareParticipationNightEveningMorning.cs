/*
 * Reshapes the salary-setting tables so that a share-participation percentage can be held for each
 * kind of shift (night, evening and morning) instead of as a single per-shift value. Up first
 * renames the existing percentage columns, so their stored values carry over to the night-shift
 * names, or for assistants to the second night-shift and second morning-shift names. It then adds
 * the remaining nullable int columns, which start as null on existing rows. Down reverses this: it
 * drops the added columns, losing whatever they hold, and then renames the kept columns back. EF
 * Core ties the class to ApplicationDbContext and orders it among migrations by its migration id.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260630101819_add-ShareParticipation-Night-Evening-Morning")]
    public partial class addShareParticipationNightEveningMorning : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming, rather than dropping and adding a column, keeps each row's current
            // percentage. Here, as in the next two tables, that value becomes the night-shift
            // value.
            migrationBuilder.RenameColumn(
                name: "ShareParticipation_PercentagePerShift",
                table: "SecretarySalarySetting",
                newName: "ShareParticipation_PercentagePerNightShift");

            migrationBuilder.RenameColumn(
                name: "ShareParticipation_PercentagePerShift",
                table: "EmployeeSalarySettings",
                newName: "ShareParticipation_PercentagePerNightShift");

            migrationBuilder.RenameColumn(
                name: "ShareParticipation_PercentagePerShift",
                table: "DoctorSalarySettings",
                newName: "ShareParticipation_PercentagePerNightShift");

            // In AssistantSalarySetting the single per-shift percentage moves to the "Second"
            // night column. It does not go to ShareParticipation_PercentagePerNightShift, which is
            // added further down as a new, empty column.
            migrationBuilder.RenameColumn(
                name: "ShareParticipation_PercentagePerShift",
                table: "AssistantSalarySetting",
                newName: "ShareParticipation_SecondPercentagePerNightShift");

            // The additional per-shift percentage keeps its data under the second morning-shift
            // name. After Up, each assistant row therefore has two columns carrying earlier values
            // and four new columns that are null.
            migrationBuilder.RenameColumn(
                name: "ShareParticipation_AdditionalPercentagePerShift",
                table: "AssistantSalarySetting",
                newName: "ShareParticipation_SecondPercentagePerMorningShift");

            // Every added column is nullable with no default, so existing rows need no value when
            // the table changes. Code that reads these columns must accept null until a value is
            // written.
            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerEveningShift",
                table: "SecretarySalarySetting",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerMorningShift",
                table: "SecretarySalarySetting",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerEveningShift",
                table: "EmployeeSalarySettings",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerMorningShift",
                table: "EmployeeSalarySettings",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerEveningShift",
                table: "DoctorSalarySettings",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerMorningShift",
                table: "DoctorSalarySettings",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerEveningShift",
                table: "AssistantSalarySetting",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerMorningShift",
                table: "AssistantSalarySetting",
                type: "int",
                nullable: true);

            // This column is new storage. Existing assistant rows hold null here, even though
            // their earlier per-shift percentage now sits in
            // ShareParticipation_SecondPercentagePerNightShift.
            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerNightShift",
                table: "AssistantSalarySetting",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_SecondPercentagePerEveningShift",
                table: "AssistantSalarySetting",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The added columns are dropped before any rename, so the renames in the second half
            // of Down work only on columns that existed before Up. Any evening, morning or
            // assistant first-night values entered since Up are discarded.
            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerEveningShift",
                table: "SecretarySalarySetting");

            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerMorningShift",
                table: "SecretarySalarySetting");

            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerEveningShift",
                table: "EmployeeSalarySettings");

            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerMorningShift",
                table: "EmployeeSalarySettings");

            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerEveningShift",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerMorningShift",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerEveningShift",
                table: "AssistantSalarySetting");

            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerMorningShift",
                table: "AssistantSalarySetting");

            // Once this column is removed, ShareParticipation_SecondPercentagePerNightShift is the
            // only night column left on AssistantSalarySetting to rename back.
            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerNightShift",
                table: "AssistantSalarySetting");

            migrationBuilder.DropColumn(
                name: "ShareParticipation_SecondPercentagePerEveningShift",
                table: "AssistantSalarySetting");

            // These renames mirror the first three in Up, returning the stored night-shift value
            // to the single per-shift column.
            migrationBuilder.RenameColumn(
                name: "ShareParticipation_PercentagePerNightShift",
                table: "SecretarySalarySetting",
                newName: "ShareParticipation_PercentagePerShift");

            migrationBuilder.RenameColumn(
                name: "ShareParticipation_PercentagePerNightShift",
                table: "EmployeeSalarySettings",
                newName: "ShareParticipation_PercentagePerShift");

            migrationBuilder.RenameColumn(
                name: "ShareParticipation_PercentagePerNightShift",
                table: "DoctorSalarySettings",
                newName: "ShareParticipation_PercentagePerShift");

            // The two remaining assistant columns return to their earlier names, so values held
            // under the second night and second morning names survive the rollback.
            migrationBuilder.RenameColumn(
                name: "ShareParticipation_SecondPercentagePerNightShift",
                table: "AssistantSalarySetting",
                newName: "ShareParticipation_PercentagePerShift");

            migrationBuilder.RenameColumn(
                name: "ShareParticipation_SecondPercentagePerMorningShift",
                table: "AssistantSalarySetting",
                newName: "ShareParticipation_AdditionalPercentagePerShift");
        }
    }
}
