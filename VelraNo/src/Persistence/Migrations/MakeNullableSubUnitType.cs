/*
 * Makes the Materials.SubUnitTypeId link to MaterialUnitType optional, and Down makes it required
 * again. Each direction drops the foreign key, changes the column's nullability, then re-adds the
 * key, so the constraint never exists while its column is being altered.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251221114209_MakeNullableSubUnitType")]
    public partial class MakeNullableSubUnitType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The key is dropped first because the database may refuse to alter a column that a
            // foreign key still references.
            migrationBuilder.DropForeignKey(
                name: "FK_Materials_MaterialUnitType_SubUnitTypeId",
                table: "Materials");

            migrationBuilder.AlterColumn<int>(
                name: "SubUnitTypeId",
                table: "Materials",
                type: "int",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int");

            // No onDelete is given, so the key gets the library's default action instead of the
            // cascade that Down sets.
            migrationBuilder.AddForeignKey(
                name: "FK_Materials_MaterialUnitType_SubUnitTypeId",
                table: "Materials",
                column: "SubUnitTypeId",
                principalTable: "MaterialUnitType",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_Materials_MaterialUnitType_SubUnitTypeId",
                table: "Materials");

            // Rows holding NULL become 0, so re-adding the key below needs a MaterialUnitType row
            // with Id 0 if any such rows exist.
            migrationBuilder.AlterColumn<int>(
                name: "SubUnitTypeId",
                table: "Materials",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // With Cascade, deleting a unit type also deletes every material that references it.
            migrationBuilder.AddForeignKey(
                name: "FK_Materials_MaterialUnitType_SubUnitTypeId",
                table: "Materials",
                column: "SubUnitTypeId",
                principalTable: "MaterialUnitType",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
