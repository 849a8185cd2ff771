/*
 * Moves the nullable SharedFolderId link to SharedFolders from the DoneServices table to the
 * Receptions table, and Down moves it back. Each direction drops the old column and then adds the
 * new one, without copying data between them, so every row starts with no shared folder after the
 * move.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241019185125_AddSharedFolderToReception")]
    public partial class AddSharedFolderToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key and index both reference the column, so they are removed before the
            // column itself is dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_DoneServices_SharedFolders_SharedFolderId",
                table: "DoneServices");

            migrationBuilder.DropIndex(
                name: "IX_DoneServices_SharedFolderId",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "SharedFolderId",
                table: "DoneServices");

            // The new column is nullable, so existing Receptions rows are valid and hold null
            // until a folder is assigned.
            migrationBuilder.AddColumn<int>(
                name: "SharedFolderId",
                table: "Receptions",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Receptions_SharedFolderId",
                table: "Receptions",
                column: "SharedFolderId");

            // No onDelete argument is given, so this constraint uses the migration builder's
            // default referential action.
            migrationBuilder.AddForeignKey(
                name: "FK_Receptions_SharedFolders_SharedFolderId",
                table: "Receptions",
                column: "SharedFolderId",
                principalTable: "SharedFolders",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes Up step by step in reverse order: the constraint and index first, then
            // the column.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_SharedFolders_SharedFolderId",
                table: "Receptions");

            migrationBuilder.DropIndex(
                name: "IX_Receptions_SharedFolderId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "SharedFolderId",
                table: "Receptions");

            // The restored column is empty, so links set on receptions are not carried back to
            // done services.
            migrationBuilder.AddColumn<int>(
                name: "SharedFolderId",
                table: "DoneServices",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_DoneServices_SharedFolderId",
                table: "DoneServices",
                column: "SharedFolderId");

            migrationBuilder.AddForeignKey(
                name: "FK_DoneServices_SharedFolders_SharedFolderId",
                table: "DoneServices",
                column: "SharedFolderId",
                principalTable: "SharedFolders",
                principalColumn: "Id");
        }
    }
}
