/*
 * Renames the ReceptionAssistantSelected table to ReceptionAssistantSelecteds in an EF Core
 * migration for ApplicationDbContext, keeping its Id, ReceptionId and AssistantId columns and
 * their data. Up drops both foreign keys and the primary key, renames the table and its two
 * indexes, then recreates the key and constraints under names that carry the new table name. Down
 * runs the same steps in the same order with the names swapped, so applying Up and then Down
 * restores the earlier names.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260704062748_chnageName-ReceptionAssistantSelected")]
    public partial class chnageNameReceptionAssistantSelected : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys are dropped first because their names embed the old table name.
            // Recreating them at the end gives names that match the renamed table.
            migrationBuilder.DropForeignKey(
                name: "FK_ReceptionAssistantSelected_Receptions_ReceptionId",
                table: "ReceptionAssistantSelected");

            migrationBuilder.DropForeignKey(
                name: "FK_ReceptionAssistantSelected_Users_AssistantId",
                table: "ReceptionAssistantSelected");

            // The primary key is dropped before the rename for the same reason, so it can be
            // rebuilt under a name that uses the new table name.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ReceptionAssistantSelected",
                table: "ReceptionAssistantSelected");

            migrationBuilder.RenameTable(
                name: "ReceptionAssistantSelected",
                newName: "ReceptionAssistantSelecteds");

            // The table argument already uses the new name because RenameTable above has run.
            // Passing the old name here would point at a table that no longer exists.
            migrationBuilder.RenameIndex(
                name: "IX_ReceptionAssistantSelected_ReceptionId",
                table: "ReceptionAssistantSelecteds",
                newName: "IX_ReceptionAssistantSelecteds_ReceptionId");

            migrationBuilder.RenameIndex(
                name: "IX_ReceptionAssistantSelected_AssistantId",
                table: "ReceptionAssistantSelecteds",
                newName: "IX_ReceptionAssistantSelecteds_AssistantId");

            // The key is rebuilt on Id alone, the same column as before the rename.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ReceptionAssistantSelecteds",
                table: "ReceptionAssistantSelecteds",
                column: "Id");

            // With Restrict, deleting a Receptions row that is still referenced here fails instead
            // of removing the linked rows. The Users constraint below behaves the same way.
            migrationBuilder.AddForeignKey(
                name: "FK_ReceptionAssistantSelecteds_Receptions_ReceptionId",
                table: "ReceptionAssistantSelecteds",
                column: "ReceptionId",
                principalTable: "Receptions",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ReceptionAssistantSelecteds_Users_AssistantId",
                table: "ReceptionAssistantSelecteds",
                column: "AssistantId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This mirrors Up: the constraints on the renamed table go first, and then the table
            // takes back its old name.
            migrationBuilder.DropForeignKey(
                name: "FK_ReceptionAssistantSelecteds_Receptions_ReceptionId",
                table: "ReceptionAssistantSelecteds");

            migrationBuilder.DropForeignKey(
                name: "FK_ReceptionAssistantSelecteds_Users_AssistantId",
                table: "ReceptionAssistantSelecteds");

            migrationBuilder.DropPrimaryKey(
                name: "PK_ReceptionAssistantSelecteds",
                table: "ReceptionAssistantSelecteds");

            migrationBuilder.RenameTable(
                name: "ReceptionAssistantSelecteds",
                newName: "ReceptionAssistantSelected");

            // The table argument is the restored old name, since the RenameTable call above has
            // already run.
            migrationBuilder.RenameIndex(
                name: "IX_ReceptionAssistantSelecteds_ReceptionId",
                table: "ReceptionAssistantSelected",
                newName: "IX_ReceptionAssistantSelected_ReceptionId");

            migrationBuilder.RenameIndex(
                name: "IX_ReceptionAssistantSelecteds_AssistantId",
                table: "ReceptionAssistantSelected",
                newName: "IX_ReceptionAssistantSelected_AssistantId");

            migrationBuilder.AddPrimaryKey(
                name: "PK_ReceptionAssistantSelected",
                table: "ReceptionAssistantSelected",
                column: "Id");

            // These use the same Restrict rules as Up, so reverting leaves the delete behaviour
            // unchanged.
            migrationBuilder.AddForeignKey(
                name: "FK_ReceptionAssistantSelected_Receptions_ReceptionId",
                table: "ReceptionAssistantSelected",
                column: "ReceptionId",
                principalTable: "Receptions",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ReceptionAssistantSelected_Users_AssistantId",
                table: "ReceptionAssistantSelected",
                column: "AssistantId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
