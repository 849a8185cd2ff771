/*
 * Renames the IranCity table to IranCities, carrying its primary key, province index and foreign
 * key over to names matching the new table. Up drops both constraints, renames the table and
 * index, then re-creates the constraints under the new names. Down runs the same steps in the same
 * order with the names swapped, restoring the original schema.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20240713100541_AddIranProvince2")]
public partial class AddIranProvince2 : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Both constraints carry names tied to the old table, so they are dropped before the
        // rename and rebuilt afterward.
        migrationBuilder.DropForeignKey(
            name: "FK_IranCity_IranProvince_IranProvinceId",
            table: "IranCity");

        migrationBuilder.DropPrimaryKey(
            name: "PK_IranCity",
            table: "IranCity");

        migrationBuilder.RenameTable(
            name: "IranCity",
            newName: "IranCities");

        // The index is addressed under the new table name because the table rename above has
        // already run.
        migrationBuilder.RenameIndex(
            name: "IX_IranCity_IranProvinceId",
            table: "IranCities",
            newName: "IX_IranCities_IranProvinceId");

        migrationBuilder.AddPrimaryKey(
            name: "PK_IranCities",
            table: "IranCities",
            column: "Id");

        // The principal table keeps the name IranProvince; only the dependent side is renamed.
        migrationBuilder.AddForeignKey(
            name: "FK_IranCities_IranProvince_IranProvinceId",
            table: "IranCities",
            column: "IranProvinceId",
            principalTable: "IranProvince",
            principalColumn: "Id");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropForeignKey(
            name: "FK_IranCities_IranProvince_IranProvinceId",
            table: "IranCities");

        migrationBuilder.DropPrimaryKey(
            name: "PK_IranCities",
            table: "IranCities");

        migrationBuilder.RenameTable(
            name: "IranCities",
            newName: "IranCity");

        // As in Up, this follows the table rename, so it names the table IranCity.
        migrationBuilder.RenameIndex(
            name: "IX_IranCities_IranProvinceId",
            table: "IranCity",
            newName: "IX_IranCity_IranProvinceId");

        migrationBuilder.AddPrimaryKey(
            name: "PK_IranCity",
            table: "IranCity",
            column: "Id");

        migrationBuilder.AddForeignKey(
            name: "FK_IranCity_IranProvince_IranProvinceId",
            table: "IranCity",
            column: "IranProvinceId",
            principalTable: "IranProvince",
            principalColumn: "Id");
    }
}
