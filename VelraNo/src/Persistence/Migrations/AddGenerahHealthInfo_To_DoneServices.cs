/*
 * An EF Core migration that moves the general health information link from Receptions to
 * DoneServices, along with the GeneralHealthInfoGroupId column. Up drops the old foreign key,
 * renames the key column and its index, moves the group column, and then adds the new foreign key.
 * Down undoes these steps in mirrored order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250213112257_AddGenerahHealthInfo_To_DoneServices")]
    public partial class AddGenerahHealthInfo_To_DoneServices : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint has to go before its column is renamed and pointed at another table.
            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformation_Receptions_ReceptionId",
                table: "GeneralHealthInformation");

            // Dropping the column loses its values. Down adds it back empty.
            migrationBuilder.DropColumn(
                name: "GeneralHealthInfoGroupId",
                table: "Receptions");

            // The rename keeps the existing values, so rows that held reception ids now hold those
            // same numbers as done-service ids.
            migrationBuilder.RenameColumn(
                name: "ReceptionId",
                table: "GeneralHealthInformation",
                newName: "DoneServiceId");

            migrationBuilder.RenameIndex(
                name: "IX_GeneralHealthInformation_ReceptionId",
                table: "GeneralHealthInformation",
                newName: "IX_GeneralHealthInformation_DoneServiceId");

            // Because the column is nullable, DoneServices rows that already exist get NULL.
            migrationBuilder.AddColumn<int>(
                name: "GeneralHealthInfoGroupId",
                table: "DoneServices",
                type: "int",
                nullable: true);

            // Adding this constraint requires every non-null DoneServiceId to match a
            // DoneServices.Id. NoAction rejects deleting a done service that rows still reference.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformation_DoneServices_DoneServiceId",
                table: "GeneralHealthInformation",
                column: "DoneServiceId",
                principalTable: "DoneServices",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformation_DoneServices_DoneServiceId",
                table: "GeneralHealthInformation");

            // Any values stored in this column are lost when Down runs.
            migrationBuilder.DropColumn(
                name: "GeneralHealthInfoGroupId",
                table: "DoneServices");

            migrationBuilder.RenameColumn(
                name: "DoneServiceId",
                table: "GeneralHealthInformation",
                newName: "ReceptionId");

            migrationBuilder.RenameIndex(
                name: "IX_GeneralHealthInformation_DoneServiceId",
                table: "GeneralHealthInformation",
                newName: "IX_GeneralHealthInformation_ReceptionId");

            // The column comes back with every row NULL.
            migrationBuilder.AddColumn<int>(
                name: "GeneralHealthInfoGroupId",
                table: "Receptions",
                type: "int",
                nullable: true);

            // As in Up, every non-null ReceptionId must exist in Receptions.Id.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformation_Receptions_ReceptionId",
                table: "GeneralHealthInformation",
                column: "ReceptionId",
                principalTable: "Receptions",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }
    }
}
