/*
 * Adds an optional link from each reception to a shift time as an Entity Framework Core migration.
 * Up adds a nullable ShiftTimeId column to Receptions, indexes it and makes it a foreign key to
 * ShiftTimes.Id. Down undoes these steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260701082412_add-ShiftTimeId-Reception")]
    public partial class addShiftTimeIdReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing Receptions rows need no value when it is added.
            migrationBuilder.AddColumn<int>(
                name: "ShiftTimeId",
                table: "Receptions",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Receptions_ShiftTimeId",
                table: "Receptions",
                column: "ShiftTimeId");

            // Any non-null ShiftTimeId must match an existing ShiftTimes.Id.
            migrationBuilder.AddForeignKey(
                name: "FK_Receptions_ShiftTimes_ShiftTimeId",
                table: "Receptions",
                column: "ShiftTimeId",
                principalTable: "ShiftTimes",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key is dropped before the index and column, because the constraint
            // depends on the column.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_ShiftTimes_ShiftTimeId",
                table: "Receptions");

            migrationBuilder.DropIndex(
                name: "IX_Receptions_ShiftTimeId",
                table: "Receptions");

            // Dropping the column discards any stored shift time links.
            migrationBuilder.DropColumn(
                name: "ShiftTimeId",
                table: "Receptions");
        }
    }
}
