/*
 * Entity Framework Core migration that lets a MaterialUnitType row point to a parent unit with a
 * conversion rate, and gives every Materials row a required sub-unit reference. Up adds the
 * columns first, then indexes them, then adds the foreign keys. Down undoes these steps in reverse
 * order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251207061201_AddSubMaterialUnitType")]
    public partial class AddSubMaterialUnitType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing unit rows need no value; scale 4 keeps four decimal places,
            // e.g. 0.0010.
            migrationBuilder.AddColumn<decimal>(
                name: "ConversionRateToParent",
                table: "MaterialUnitType",
                type: "decimal(18,4)",
                precision: 18,
                scale: 4,
                nullable: true);

            // A null ParentId marks a unit with no parent.
            migrationBuilder.AddColumn<int>(
                name: "ParentId",
                table: "MaterialUnitType",
                type: "int",
                nullable: true);

            // Existing Materials rows are filled with 1, so the foreign key added below is checked
            // against a MaterialUnitType row with Id 1; without such a row, adding that key fails.
            migrationBuilder.AddColumn<int>(
                name: "SubUnitTypeId",
                table: "Materials",
                type: "int",
                nullable: false,
                defaultValue: 1);

            // Indexes the foreign-key column used for parent lookups.
            migrationBuilder.CreateIndex(
                name: "IX_MaterialUnitType_ParentId",
                table: "MaterialUnitType",
                column: "ParentId");

            migrationBuilder.CreateIndex(
                name: "IX_Materials_SubUnitTypeId",
                table: "Materials",
                column: "SubUnitTypeId");

            // With Cascade, deleting a unit type also deletes every material whose SubUnitTypeId
            // points to it.
            migrationBuilder.AddForeignKey(
                name: "FK_Materials_MaterialUnitType_SubUnitTypeId",
                table: "Materials",
                column: "SubUnitTypeId",
                principalTable: "MaterialUnitType",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // With NoAction on this self-reference, deleting a unit that still has child units is
            // rejected instead of cascading.
            migrationBuilder.AddForeignKey(
                name: "FK_MaterialUnitType_MaterialUnitType_ParentId",
                table: "MaterialUnitType",
                column: "ParentId",
                principalTable: "MaterialUnitType",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are dropped before their indexes and columns, because the columns
            // cannot be removed while constraints still reference them.
            migrationBuilder.DropForeignKey(
                name: "FK_Materials_MaterialUnitType_SubUnitTypeId",
                table: "Materials");

            migrationBuilder.DropForeignKey(
                name: "FK_MaterialUnitType_MaterialUnitType_ParentId",
                table: "MaterialUnitType");

            migrationBuilder.DropIndex(
                name: "IX_MaterialUnitType_ParentId",
                table: "MaterialUnitType");

            migrationBuilder.DropIndex(
                name: "IX_Materials_SubUnitTypeId",
                table: "Materials");

            migrationBuilder.DropColumn(
                name: "ConversionRateToParent",
                table: "MaterialUnitType");

            migrationBuilder.DropColumn(
                name: "ParentId",
                table: "MaterialUnitType");

            // Dropping this column discards each material's stored sub-unit value.
            migrationBuilder.DropColumn(
                name: "SubUnitTypeId",
                table: "Materials");
        }
    }
}
