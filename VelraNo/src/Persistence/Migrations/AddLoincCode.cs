/*
 * Entity Framework Core migration for ApplicationDbContext. Up renames LonincCode to LoincCode in
 * SalamatParaClinicRepository and ShowPrescriptionWithOtp to ShowPrescriptionWithOtpCode in
 * CenterSettings, then adds a nullable nvarchar(100) LoincCode column to TaminParaClinicRepository
 * and PrescribedLaboratories. Down reverses these steps.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241118063502_AddLoincCode")]
    public partial class AddLoincCode : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the values already stored in the column, unlike dropping it and
            // adding a new one.
            migrationBuilder.RenameColumn(
                name: "LonincCode",
                table: "SalamatParaClinicRepository",
                newName: "LoincCode");

            migrationBuilder.RenameColumn(
                name: "ShowPrescriptionWithOtp",
                table: "CenterSettings",
                newName: "ShowPrescriptionWithOtpCode");

            // The column is nullable with no default, so existing rows get null and the add
            // succeeds on tables that already hold data.
            migrationBuilder.AddColumn<string>(
                name: "LoincCode",
                table: "TaminParaClinicRepository",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "LoincCode",
                table: "PrescribedLaboratories",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards whatever was written to them after Up ran.
            migrationBuilder.DropColumn(
                name: "LoincCode",
                table: "TaminParaClinicRepository");

            migrationBuilder.DropColumn(
                name: "LoincCode",
                table: "PrescribedLaboratories");

            // The renames restore the old names and keep their data.
            migrationBuilder.RenameColumn(
                name: "LoincCode",
                table: "SalamatParaClinicRepository",
                newName: "LonincCode");

            migrationBuilder.RenameColumn(
                name: "ShowPrescriptionWithOtpCode",
                table: "CenterSettings",
                newName: "ShowPrescriptionWithOtp");
        }
    }
}
