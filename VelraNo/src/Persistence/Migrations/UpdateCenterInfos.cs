/*
 * An Entity Framework Core migration for ApplicationDbContext, placed in the migration sequence by
 * the identifier in its Migration attribute. Its Up step issues no schema operations, so applying
 * it leaves the database unchanged. Its Down step, run when the database is reverted past this
 * migration, drops six named columns from Offices and then the same six from Clinics.
 */
#nullable disable
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20251011095218_UpdateCenterInfos")]
public partial class UpdateCenterInfos : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping a column also discards every value stored in it, so reverting this migration
        // loses that data for all Offices rows.
        migrationBuilder.DropColumn(
            name: "AppointmentCoordinator",
            table: "Offices");

        migrationBuilder.DropColumn(
            name: "ClinicManager",
            table: "Offices");

        migrationBuilder.DropColumn(
            name: "FinancialOfficer",
            table: "Offices");

        migrationBuilder.DropColumn(
            name: "InternalManager",
            table: "Offices");

        migrationBuilder.DropColumn(
            name: "MedicalRecordsOfficer",
            table: "Offices");

        migrationBuilder.DropColumn(
            name: "ReceptionSupervisor",
            table: "Offices");

        // The Clinics table has its own columns with the same six names, so each one is dropped
        // separately here.
        migrationBuilder.DropColumn(
            name: "AppointmentCoordinator",
            table: "Clinics");

        migrationBuilder.DropColumn(
            name: "ClinicManager",
            table: "Clinics");

        migrationBuilder.DropColumn(
            name: "FinancialOfficer",
            table: "Clinics");

        migrationBuilder.DropColumn(
            name: "InternalManager",
            table: "Clinics");

        migrationBuilder.DropColumn(
            name: "MedicalRecordsOfficer",
            table: "Clinics");

        migrationBuilder.DropColumn(
            name: "ReceptionSupervisor",
            table: "Clinics");
    }
}
