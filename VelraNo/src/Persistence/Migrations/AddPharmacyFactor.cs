/*
 * Registers a migration for ApplicationDbContext whose Up step makes no schema change, while its
 * Down step removes the pharmacy and prescription columns from SaleFactors and the creator column
 * from ParaClinicReports. Down works in dependency order: foreign keys first, then their indexes,
 * then the columns.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20241112120830_AddPharmacyFactor")]
public partial class AddPharmacyFactor : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping this foreign key first frees CreatorId so its index and column can be removed
        // further down.
        migrationBuilder.DropForeignKey(
            name: "FK_ParaClinicReports_Users_CreatorId",
            table: "ParaClinicReports");

        // This key must go before IX_SaleFactors_PharmacyDoctorId and the PharmacyDoctorId column,
        // since a database can refuse to drop a column still bound by a constraint.
        migrationBuilder.DropForeignKey(
            name: "FK_SaleFactors_Doctors_PharmacyDoctorId",
            table: "SaleFactors");

        // Indexes are removed before their columns for the same reason.
        migrationBuilder.DropIndex(
            name: "IX_SaleFactors_PharmacyDoctorId",
            table: "SaleFactors");

        migrationBuilder.DropIndex(
            name: "IX_ParaClinicReports_CreatorId",
            table: "ParaClinicReports");

        // From here on only columns are dropped, and no remaining key refers to them.
        migrationBuilder.DropColumn(
            name: "BookletPageNumber",
            table: "SaleFactors");

        migrationBuilder.DropColumn(
            name: "BookletSerialNumber",
            table: "SaleFactors");

        migrationBuilder.DropColumn(
            name: "BookletValidityDate",
            table: "SaleFactors");

        migrationBuilder.DropColumn(
            name: "Pharmacy",
            table: "SaleFactors");

        migrationBuilder.DropColumn(
            name: "PharmacyDoctorId",
            table: "SaleFactors");

        migrationBuilder.DropColumn(
            name: "PrescriptionDate",
            table: "SaleFactors");

        migrationBuilder.DropColumn(
            name: "PrescriptionDeliveredDate",
            table: "SaleFactors");

        migrationBuilder.DropColumn(
            name: "PrescriptionValidityDate",
            table: "SaleFactors");

        // Dropped last, after both its foreign key and its index are gone.
        migrationBuilder.DropColumn(
            name: "CreatorId",
            table: "ParaClinicReports");
    }
}
