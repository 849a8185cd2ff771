/*
 * EF Core migration that adds a nullable int column to the AssistantSalarySetting table in Up and
 * removes it again in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260627072357_add-ShareParticipation-AssistantSalary")]
    public partial class addShareParticipationAssistantSalary : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing rows receive NULL, so no default value is
            // needed.
            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerShift",
                table: "AssistantSalarySetting",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values already stored in it.
            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerShift",
                table: "AssistantSalarySetting");
        }
    }
}
