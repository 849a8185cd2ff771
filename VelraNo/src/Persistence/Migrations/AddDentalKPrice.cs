/*
 * Schema migration for ApplicationDbContext that adds a required bigint DentalKPrice column to
 * CenterTariffServices, and drops it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250125072233_AddDentalKPrice")]
    public partial class AddDentalKPrice : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of 0 fills the existing rows, which the NOT NULL column would otherwise
            // leave without a value.
            migrationBuilder.AddColumn<long>(
                name: "DentalKPrice",
                table: "CenterTariffServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every stored DentalKPrice value; applying Up again restores
            // the column with 0 in each row.
            migrationBuilder.DropColumn(
                name: "DentalKPrice",
                table: "CenterTariffServices");
        }
    }
}
