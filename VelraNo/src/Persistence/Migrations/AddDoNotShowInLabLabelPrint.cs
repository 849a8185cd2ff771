/*
 * Defines an Entity Framework Core migration whose Down step drops seven tables and removes five
 * columns from three existing tables.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations;

#pragma warning disable CA1510
#pragma warning disable CA1861
#pragma warning disable CA5394

public partial class AddDoNotShowInLabLabelPrint : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Tables are dropped before columns. If one of these tables is still referenced by another
        // table's foreign key, the referencing table must be dropped first, so reordering these
        // calls can make the rollback fail.
        migrationBuilder.DropTable(
            name: "EmployeeDeductions");

        migrationBuilder.DropTable(
            name: "EmployeeSalarySettingPerMonth");

        migrationBuilder.DropTable(
            name: "EmployeeSurplusages");

        migrationBuilder.DropTable(
            name: "MaterialPackMaterial");

        migrationBuilder.DropTable(
            name: "MedicalRecordLogs");

        migrationBuilder.DropTable(
            name: "EmployeeSalarySettings");

        migrationBuilder.DropTable(
            name: "MaterialPacks");

        // Dropping a column discards every value stored in it, so rolling back loses this data.
        migrationBuilder.DropColumn(
            name: "DoNotShowInPrintLabLabel",
            table: "ServiceDetails");

        // Month and Year are removed from both AssistantSurplusages and AssistantDeductions, four
        // columns in all.
        migrationBuilder.DropColumn(
            name: "Month",
            table: "AssistantSurplusages");

        migrationBuilder.DropColumn(
            name: "Year",
            table: "AssistantSurplusages");

        migrationBuilder.DropColumn(
            name: "Month",
            table: "AssistantDeductions");

        migrationBuilder.DropColumn(
            name: "Year",
            table: "AssistantDeductions");
    }
}
