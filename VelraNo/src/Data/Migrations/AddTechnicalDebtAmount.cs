/*
 * Entity Framework Core migration that adds a required 64-bit TechnicalAmount column to the
 * SaleFactors table; Down removes it again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240905052321_AddTechnicalDebtAmount")]
    public partial class AddTechnicalDebtAmount : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, the default of 0 fills it for rows that already
            // exist.
            migrationBuilder.AddColumn<long>(
                name: "TechnicalAmount",
                table: "SaleFactors",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any stored amounts are lost here; reapplying Up restores zeros.
            migrationBuilder.DropColumn(
                name: "TechnicalAmount",
                table: "SaleFactors");
        }
    }
}
