/*
 * An Entity Framework Core migration whose Up makes no schema change, while Down drops the clinic
 * and office links on MaterialUnitType, removes three unit-count and conversion columns, and
 * renames two columns. Down's steps run in the order written.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251215060852_UpdateMaterialUnits")]
    public partial class UpdateMaterialUnits : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys are dropped first because ClinicId and OfficeId cannot be removed
            // while constraints still reference them.
            migrationBuilder.DropForeignKey(
                name: "FK_MaterialUnitType_Clinics_ClinicId",
                table: "MaterialUnitType");

            migrationBuilder.DropForeignKey(
                name: "FK_MaterialUnitType_Offices_OfficeId",
                table: "MaterialUnitType");

            // These indexes cover the ClinicId and OfficeId columns, so they must go before those
            // columns are dropped.
            migrationBuilder.DropIndex(
                name: "IX_MaterialUnitType_ClinicId",
                table: "MaterialUnitType");

            migrationBuilder.DropIndex(
                name: "IX_MaterialUnitType_OfficeId",
                table: "MaterialUnitType");

            // Dropping these columns discards their stored values.
            migrationBuilder.DropColumn(
                name: "InventoryInCountBySubUnit",
                table: "WareHouseMaterials");

            migrationBuilder.DropColumn(
                name: "ConversionRate",
                table: "PurchaseFactorDetails");

            migrationBuilder.DropColumn(
                name: "MainUnitCount",
                table: "PurchaseFactorDetails");

            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "MaterialUnitType");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "MaterialUnitType");

            // A rename keeps the column's existing data, now under the name Count.
            migrationBuilder.RenameColumn(
                name: "SubUnitCount",
                table: "PurchaseFactorDetails",
                newName: "Count");

            migrationBuilder.RenameColumn(
                name: "DefaultConversionRate",
                table: "MaterialUnitType",
                newName: "ConversionRateToParent");
        }
    }
}
