/*
 * An Entity Framework Core migration tied to ApplicationDbContext. Its Down step runs when the
 * database is rolled back past this migration. It removes thirteen columns: six from Offices, six
 * with the same names from Clinics, and ReceptionReceipt_FooterText from CenterSettings.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250722111421_UpdateCenterData")]
    public partial class UpdateCenterData : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each DropColumn deletes the column together with every value stored in it, so
            // rolling back loses that data.
            migrationBuilder.DropColumn(
                name: "AnsweringSetting_EndTime",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "AnsweringSetting_StartTime",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "AnsweringSetting_Website",
                table: "Offices");

            // EnglishName is dropped with no replacement column, so any English name saved for an
            // office is gone after rollback.
            migrationBuilder.DropColumn(
                name: "EnglishName",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "WorkingSetting_EndTime",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "WorkingSetting_StartTime",
                table: "Offices");

            // Clinics loses the same six columns, by the same names, that were just removed from
            // Offices.
            migrationBuilder.DropColumn(
                name: "AnsweringSetting_EndTime",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "AnsweringSetting_StartTime",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "AnsweringSetting_Website",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "EnglishName",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "WorkingSetting_EndTime",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "WorkingSetting_StartTime",
                table: "Clinics");

            // Only this one column is removed from CenterSettings; the table itself stays.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_FooterText",
                table: "CenterSettings");
        }
    }
}
