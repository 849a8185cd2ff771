/*
 * Defines an Entity Framework Core migration, tied to ApplicationDbContext, whose Down step
 * removes medical-record approval data: three columns plus a foreign key and index on Receptions,
 * and three approval columns on DoneServices.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251109095921_AddMedicalRecordItems")]
    public partial class AddMedicalRecordItems : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key and its index are dropped first because both reference
            // MedicalRecordsApprovedBy, which is dropped further down; removing that column while
            // they still point at it would fail on providers that enforce the dependency.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_Users_MedicalRecordsApprovedBy",
                table: "Receptions");

            migrationBuilder.DropIndex(
                name: "IX_Receptions_MedicalRecordsApprovedBy",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "IsMedicalRecordsApproved",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "MedicalRecordsApprovalDate",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "MedicalRecordsApprovedBy",
                table: "Receptions");

            // Any approval comments and amounts stored in these DoneServices columns are discarded
            // for good once Down runs.
            migrationBuilder.DropColumn(
                name: "ApprovedComment",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "ApprovedInsuranceAmount",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "ApprovedSupplementInsuranceAmount",
                table: "DoneServices");
        }
    }
}
