/*
 * Schema migration that adds a required bigint FixedDailyAmount column to the
 * AssistantSalarySetting table in Up and removes it in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240206065012_AddFixedAmountToAssistantSalarySetting")]
    public partial class AddFixedAmountToAssistantSalarySetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, existing rows need a value, so each gets 0.
            migrationBuilder.AddColumn<long>(
                name: "FixedDailyAmount",
                table: "AssistantSalarySetting",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses any stored amounts, and running Up again brings back only
            // zeros.
            migrationBuilder.DropColumn(
                name: "FixedDailyAmount",
                table: "AssistantSalarySetting");
        }
    }
}
