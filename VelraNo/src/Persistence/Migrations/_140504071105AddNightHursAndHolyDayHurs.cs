/*
 * Registers an EF Core migration for ApplicationDbContext, with an empty upgrade step and a
 * rollback that removes night-shift and holiday columns from four salary-setting tables and a
 * personnel number column from AssistantDetails. EF Core finds the class through its DbContext and
 * Migration attributes, and orders it among other migrations by the identifier in the Migration
 * attribute. Rolling back runs Down, which issues one DropColumn call per column, table by table.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260628073814_140504071105AddNightHursAndHolyDayHurs")]
    public partial class _140504071105AddNightHursAndHolyDayHurs : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // SecretarySalarySetting loses the four WorkedShift columns: holiday hour, holidays
            // amount per hour, night amount per hour and night shift hour.
            migrationBuilder.DropColumn(
                name: "WorkedShift_HolidayHour",
                table: "SecretarySalarySetting");

            migrationBuilder.DropColumn(
                name: "WorkedShift_HolidaysAmountPerHour",
                table: "SecretarySalarySetting");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightAmountPerHour",
                table: "SecretarySalarySetting");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightShiftHour",
                table: "SecretarySalarySetting");

            // EmployeeSalarySettings loses the same four WorkedShift columns as
            // SecretarySalarySetting.
            migrationBuilder.DropColumn(
                name: "WorkedShift_HolidayHour",
                table: "EmployeeSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_HolidaysAmountPerHour",
                table: "EmployeeSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightAmountPerHour",
                table: "EmployeeSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightShiftHour",
                table: "EmployeeSalarySettings");

            // DoctorSalarySettings and AssistantSalarySetting each lose a fifth column,
            // HolidaysAmountPerHour, which has no WorkedShift prefix, along with the same four
            // WorkedShift columns.
            migrationBuilder.DropColumn(
                name: "HolidaysAmountPerHour",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_HolidayHour",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_HolidaysAmountPerHour",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightAmountPerHour",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightShiftHour",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "HolidaysAmountPerHour",
                table: "AssistantSalarySetting");

            migrationBuilder.DropColumn(
                name: "WorkedShift_HolidayHour",
                table: "AssistantSalarySetting");

            migrationBuilder.DropColumn(
                name: "WorkedShift_HolidaysAmountPerHour",
                table: "AssistantSalarySetting");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightAmountPerHour",
                table: "AssistantSalarySetting");

            migrationBuilder.DropColumn(
                name: "WorkedShift_NightShiftHour",
                table: "AssistantSalarySetting");

            // This is the only column dropped outside the salary-setting tables, bringing the
            // rollback to nineteen dropped columns: 4 + 4 + 5 + 5 + 1.
            migrationBuilder.DropColumn(
                name: "PersonnelNumber",
                table: "AssistantDetails");
        }
    }
}
