/*
 * Entity Framework Core migration tied to ApplicationDbContext. Applying it issues no schema
 * operations, while reverting it runs Down, which strips result and status-change tracking from
 * DoneServices and puts back the StausId column, its index and its foreign key to
 * DoneServiceStatuses.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250520170851_AddResultToDoneService")]
    public partial class AddResultToDoneService : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys go first so the columns and indexes they depend on can be dropped or
            // renamed; the StatusId key is dropped too and is rebuilt at the end under the
            // restored column name.
            migrationBuilder.DropForeignKey(
                name: "FK_DoneServices_DoneServiceStatuses_StatusId",
                table: "DoneServices");

            migrationBuilder.DropForeignKey(
                name: "FK_DoneServices_Users_ResultSubmitterUserId",
                table: "DoneServices");

            migrationBuilder.DropForeignKey(
                name: "FK_DoneServices_Users_StatusChangerUserId",
                table: "DoneServices");

            // Each user id column loses its index before the column itself is dropped below.
            migrationBuilder.DropIndex(
                name: "IX_DoneServices_ResultSubmitterUserId",
                table: "DoneServices");

            migrationBuilder.DropIndex(
                name: "IX_DoneServices_StatusChangerUserId",
                table: "DoneServices");

            // These five drops delete their stored values, so result and status-change data does
            // not survive a downgrade.
            migrationBuilder.DropColumn(
                name: "Result",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "ResultSubmittedAt",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "ResultSubmitterUserId",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "StatusChangedAt",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "StatusChangerUserId",
                table: "DoneServices");

            // A rename keeps the existing status values in place and only changes the column name.
            migrationBuilder.RenameColumn(
                name: "StatusId",
                table: "DoneServices",
                newName: "StausId");

            migrationBuilder.RenameIndex(
                name: "IX_DoneServices_StatusId",
                table: "DoneServices",
                newName: "IX_DoneServices_StausId");

            // Re-links the renamed column to DoneServiceStatuses.Id, replacing the key dropped at
            // the start.
            migrationBuilder.AddForeignKey(
                name: "FK_DoneServices_DoneServiceStatuses_StausId",
                table: "DoneServices",
                column: "StausId",
                principalTable: "DoneServiceStatuses",
                principalColumn: "Id");
        }
    }
}
