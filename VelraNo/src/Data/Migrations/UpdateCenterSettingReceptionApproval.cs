/*
 * Adds reception approval tracking to the schema and removes it again on rollback. Receptions
 * gains an approval time, an approver that links to Users, and a per-reception approval flag,
 * while CenterSettings gains a center-wide approval flag. Up creates the columns before the index
 * and foreign key that depend on ApproverId, and Down undoes the steps in reverse.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241016121456_UpdateCenterSettingReceptionApproval")]
    public partial class UpdateCenterSettingReceptionApproval : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing reception rows get NULL rather than needing a value when the
            // column is added.
            migrationBuilder.AddColumn<DateTime>(
                name: "ApprovedTime",
                table: "Receptions",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ApproverId",
                table: "Receptions",
                type: "int",
                nullable: true);

            // The table may already hold rows, so a non-nullable bit needs a default. Existing
            // receptions are filled with false.
            migrationBuilder.AddColumn<bool>(
                name: "NeedApproval",
                table: "Receptions",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Same pattern: every existing center setting starts with the flag off (false).
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionNeedApproval",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.CreateIndex(
                name: "IX_Receptions_ApproverId",
                table: "Receptions",
                column: "ApproverId");

            // ApproverId is nullable, so a reception can exist without any approving user.
            migrationBuilder.AddForeignKey(
                name: "FK_Receptions_Users_ApproverId",
                table: "Receptions",
                column: "ApproverId",
                principalTable: "Users",
                principalColumn: "Id");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key and index both reference ApproverId, so they are dropped before that column.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_Users_ApproverId",
                table: "Receptions");

            migrationBuilder.DropIndex(
                name: "IX_Receptions_ApproverId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "ApprovedTime",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "ApproverId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "NeedApproval",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "ReceptionNeedApproval",
                table: "CenterSettings");
        }
    }
}
