/*
 * Schema migration that adds a nullable integer column to the AssistantSalarySetting table in Up
 * and removes it in Down, so applying and then reverting it leaves the table as before.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260627083353_add-AssistantSalarySetting-AdditionalPercentagePerShift")]
    public partial class addAssistantSalarySettingAdditionalPercentagePerShift : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable and has no default, existing rows get NULL and need
            // no backfill.
            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_AdditionalPercentagePerShift",
                table: "AssistantSalarySetting",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes any values already stored in this column.
            migrationBuilder.DropColumn(
                name: "ShareParticipation_AdditionalPercentagePerShift",
                table: "AssistantSalarySetting");
        }
    }
}
