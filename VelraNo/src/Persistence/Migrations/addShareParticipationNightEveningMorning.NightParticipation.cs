/*
 * Adds a required NightParticipation decimal column to the ShareParticipations table on upgrade
 * and removes it on rollback, as one EF Core migration tied to ApplicationDbContext.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260630101819_add-ShareParticipation-Night-Evening-Morning")]
    public partial class addShareParticipationNightEveningMorning : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows get 0 because the column is non-nullable; decimal(20,8) allows 12
            // integer digits and 8 fractional digits.
            migrationBuilder.AddColumn<decimal>(
                name: "NightParticipation",
                table: "ShareParticipations",
                type: "decimal(20,8)",
                nullable: false,
                defaultValue: 0m);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored night value, so a rollback loses that
            // data.
            migrationBuilder.DropColumn(
                name: "NightParticipation",
                table: "ShareParticipations");
        }
    }
}
