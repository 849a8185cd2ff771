/*
 * Schema migration for ApplicationDbContext that adds a required integer Type column to
 * ServiceResults, drops the WarehouseRotationAccountDocument table and renames
 * WarehouseRotationMaterial to WarehouseRotationMaterials. Up and Down mirror each other: each
 * removes the renamed table's foreign keys and primary key first, renames the table and its
 * indexes, then re-adds the keys under names that match the table name in effect afterward. The
 * Migration attribute's id is what EF Core uses to order this migration and record it as applied.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Migration("20250720090330_AddTypeToServiceResult")]
    public partial class AddTypeToServiceResult : Migration
    {
        /// <summary>
        /// Applies the change, with steps ordered so that no constraint is left carrying the old
        /// table name once the rename is done.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraints are named after the old table, so they are dropped here and
            // recreated after the rename rather than renamed in place.
            migrationBuilder.DropForeignKey(
                name: "FK_WarehouseRotationMaterial_Materials_MaterialId",
                table: "WarehouseRotationMaterial");

            migrationBuilder.DropForeignKey(
                name: "FK_WarehouseRotationMaterial_WarehouseRotations_WarehouseRotationId",
                table: "WarehouseRotationMaterial");

            // Dropping the table deletes all its rows; Down recreates only the empty structure.
            migrationBuilder.DropTable(
                name: "WarehouseRotationAccountDocument");

            // The primary key goes too, so it can be re-added as PK_WarehouseRotationMaterials.
            migrationBuilder.DropPrimaryKey(
                name: "PK_WarehouseRotationMaterial",
                table: "WarehouseRotationMaterial");

            migrationBuilder.RenameTable(
                name: "WarehouseRotationMaterial",
                newName: "WarehouseRotationMaterials");

            // Indexes survive the rename and are only given new names, unlike the keys, which are
            // dropped and re-added.
            migrationBuilder.RenameIndex(
                name: "IX_WarehouseRotationMaterial_WarehouseRotationId",
                table: "WarehouseRotationMaterials",
                newName: "IX_WarehouseRotationMaterials_WarehouseRotationId");

            migrationBuilder.RenameIndex(
                name: "IX_WarehouseRotationMaterial_MaterialId",
                table: "WarehouseRotationMaterials",
                newName: "IX_WarehouseRotationMaterials_MaterialId");

            // The column is non-nullable, so existing ServiceResults rows need a value; each of
            // them gets 1.
            migrationBuilder.AddColumn<int>(
                name: "Type",
                table: "ServiceResults",
                type: "int",
                nullable: false,
                defaultValue: 1);

            // Re-added only after the rename, so the key takes the new table's name.
            migrationBuilder.AddPrimaryKey(
                name: "PK_WarehouseRotationMaterials",
                table: "WarehouseRotationMaterials",
                column: "Id");

            // Deleting a Materials row also deletes the WarehouseRotationMaterials rows that point
            // to it.
            migrationBuilder.AddForeignKey(
                name: "FK_WarehouseRotationMaterials_Materials_MaterialId",
                table: "WarehouseRotationMaterials",
                column: "MaterialId",
                principalTable: "Materials",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // No onDelete is given, so MigrationBuilder applies its default of no action, and a
            // WarehouseRotations row that still has materials cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_WarehouseRotationMaterials_WarehouseRotations_WarehouseRotationId",
                table: "WarehouseRotationMaterials",
                column: "WarehouseRotationId",
                principalTable: "WarehouseRotations",
                principalColumn: "Id");
        }

        /// <summary>
        /// Reverses Up in the opposite order; values stored in the Type column are lost when it is
        /// dropped.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraints are dropped under their plural names before the table goes back to
            // its singular name.
            migrationBuilder.DropForeignKey(
                name: "FK_WarehouseRotationMaterials_Materials_MaterialId",
                table: "WarehouseRotationMaterials");

            migrationBuilder.DropForeignKey(
                name: "FK_WarehouseRotationMaterials_WarehouseRotations_WarehouseRotationId",
                table: "WarehouseRotationMaterials");

            migrationBuilder.DropPrimaryKey(
                name: "PK_WarehouseRotationMaterials",
                table: "WarehouseRotationMaterials");

            migrationBuilder.DropColumn(
                name: "Type",
                table: "ServiceResults");

            // Renamed before the indexes, so the RenameIndex calls below refer to the table by its
            // singular name.
            migrationBuilder.RenameTable(
                name: "WarehouseRotationMaterials",
                newName: "WarehouseRotationMaterial");

            migrationBuilder.RenameIndex(
                name: "IX_WarehouseRotationMaterials_WarehouseRotationId",
                table: "WarehouseRotationMaterial",
                newName: "IX_WarehouseRotationMaterial_WarehouseRotationId");

            migrationBuilder.RenameIndex(
                name: "IX_WarehouseRotationMaterials_MaterialId",
                table: "WarehouseRotationMaterial",
                newName: "IX_WarehouseRotationMaterial_MaterialId");

            migrationBuilder.AddPrimaryKey(
                name: "PK_WarehouseRotationMaterial",
                table: "WarehouseRotationMaterial",
                column: "Id");

            // Recreates the table dropped in Up with its columns and keys, but without the rows it
            // held before.
            migrationBuilder.CreateTable(
                name: "WarehouseRotationAccountDocument",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    WarehouseRotationId = table.Column<int>(type: "int", nullable: false),
                    Date = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDelete = table.Column<bool>(type: "bit", nullable: false),
                    Num = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Id is an identity column that starts at 1 and steps by 1, and it is also the
                    // primary key.
                    table.PrimaryKey("PK_WarehouseRotationAccountDocument", x => x.Id);
                    // Deleting a WarehouseRotations row also deletes its rows in this table.
                    table.ForeignKey(
                        name: "FK_WarehouseRotationAccountDocument_WarehouseRotations_WarehouseRotationId",
                        column: x => x.WarehouseRotationId,
                        principalTable: "WarehouseRotations",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_WarehouseRotationAccountDocument_WarehouseRotationId",
                table: "WarehouseRotationAccountDocument",
                column: "WarehouseRotationId");

            // Restores the singular-named constraints, with the same delete rules that Up gave the
            // plural ones.
            migrationBuilder.AddForeignKey(
                name: "FK_WarehouseRotationMaterial_Materials_MaterialId",
                table: "WarehouseRotationMaterial",
                column: "MaterialId",
                principalTable: "Materials",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_WarehouseRotationMaterial_WarehouseRotations_WarehouseRotationId",
                table: "WarehouseRotationMaterial",
                column: "WarehouseRotationId",
                principalTable: "WarehouseRotations",
                principalColumn: "Id");
        }
    }
}
