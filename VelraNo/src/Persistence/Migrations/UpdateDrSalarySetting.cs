/*
 * Reworks the two per-month salary setting tables for doctors and assistants so that each row
 * points to a MonthlySalaryItems record instead of holding its own free-text Title. Up removes
 * Title, adds a required MonthlySalaryItemId column, indexes it and ties it to
 * MonthlySalaryItems.Id with a foreign key. Down undoes these steps in reverse dependency order:
 * foreign keys first, then indexes, then the new columns, and it re-creates Title last.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251218055836_UpdateDrSalarySetting")]
    public partial class UpdateDrSalarySetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping Title discards the text stored in it, and nothing in this migration copies
            // that text anywhere else first.
            migrationBuilder.DropColumn(
                name: "Title",
                table: "DoctorSalarySettingPerMonth");

            migrationBuilder.DropColumn(
                name: "Title",
                table: "AssistantSalarySettingPerMonth");
            
            // Because the column is non-nullable, every existing row is filled with 0. On a table
            // that already holds rows, the foreign key added below can only be created if
            // MonthlySalaryItems has a row with Id 0.
            migrationBuilder.AddColumn<int>(
                name: "MonthlySalaryItemId",
                table: "DoctorSalarySettingPerMonth",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "MonthlySalaryItemId",
                table: "AssistantSalarySettingPerMonth",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Indexes the new column so that joins and lookups from salary items to their settings
            // can use it.
            migrationBuilder.CreateIndex(
                name: "IX_DoctorSalarySettingPerMonth_MonthlySalaryItemId",
                table: "DoctorSalarySettingPerMonth",
                column: "MonthlySalaryItemId");

            migrationBuilder.CreateIndex(
                name: "IX_AssistantSalarySettingPerMonth_MonthlySalaryItemId",
                table: "AssistantSalarySettingPerMonth",
                column: "MonthlySalaryItemId");

            // With NoAction, deleting a MonthlySalaryItems row that a setting still references is
            // rejected rather than cascaded or set to null.
            migrationBuilder.AddForeignKey(
                name: "FK_AssistantSalarySettingPerMonth_MonthlySalaryItems_MonthlySalaryItemId",
                table: "AssistantSalarySettingPerMonth",
                column: "MonthlySalaryItemId",
                principalTable: "MonthlySalaryItems",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_DoctorSalarySettingPerMonth_MonthlySalaryItems_MonthlySalaryItemId",
                table: "DoctorSalarySettingPerMonth",
                column: "MonthlySalaryItemId",
                principalTable: "MonthlySalaryItems",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys are dropped first because the indexes and columns below cannot be
            // removed while a constraint still depends on them.
            migrationBuilder.DropForeignKey(
                name: "FK_AssistantSalarySettingPerMonth_MonthlySalaryItems_MonthlySalaryItemId",
                table: "AssistantSalarySettingPerMonth");

            migrationBuilder.DropForeignKey(
                name: "FK_DoctorSalarySettingPerMonth_MonthlySalaryItems_MonthlySalaryItemId",
                table: "DoctorSalarySettingPerMonth");

            migrationBuilder.DropIndex(
                name: "IX_DoctorSalarySettingPerMonth_MonthlySalaryItemId",
                table: "DoctorSalarySettingPerMonth");

            migrationBuilder.DropIndex(
                name: "IX_AssistantSalarySettingPerMonth_MonthlySalaryItemId",
                table: "AssistantSalarySettingPerMonth");

            // The columns can only be dropped after their index and foreign key are gone.
            migrationBuilder.DropColumn(
                name: "MonthlySalaryItemId",
                table: "DoctorSalarySettingPerMonth");

            migrationBuilder.DropColumn(
                name: "MonthlySalaryItemId",
                table: "AssistantSalarySettingPerMonth");
            
            // Title comes back as nullable nvarchar(400), so every existing row gets null rather
            // than its earlier text.
            migrationBuilder.AddColumn<string>(
                name: "Title",
                table: "DoctorSalarySettingPerMonth",
                type: "nvarchar(400)",
                maxLength: 400,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Title",
                table: "AssistantSalarySettingPerMonth",
                type: "nvarchar(400)",
                maxLength: 400,
                nullable: true);
        }
    }
}
