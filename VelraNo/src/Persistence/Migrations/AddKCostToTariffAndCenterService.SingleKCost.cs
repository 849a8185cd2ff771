/*
 * Entity Framework Core migration that adds a nullable floating-point KCost column to the Tariffs
 * and CenterServices tables in Up and drops both columns again in Down, so reverting it restores
 * the earlier schema.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250122091459_AddKCostToTariffAndCenterService")]
    public partial class AddKCostToTariffAndCenterService : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing Tariffs rows simply get NULL and need no default value.
            migrationBuilder.AddColumn<double>(
                name: "KCost",
                table: "Tariffs",
                type: "float",
                maxLength: 200,
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "KCost",
                table: "CenterServices",
                type: "float",
                maxLength: 200,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any KCost values stored after Up ran.
            migrationBuilder.DropColumn(
                name: "KCost",
                table: "Tariffs");

            migrationBuilder.DropColumn(
                name: "KCost",
                table: "CenterServices");
        }
    }
}
