/*
 * Adds seven non-nullable bigint columns to the SaleFactors table and removes them again on
 * rollback. EF Core applies Up when migrating forward and Down when reverting past this migration.
 * The id in the Migration attribute sets its place in the sequence, and the DbContext attribute
 * ties it to ApplicationDbContext. Up and Down cover the same seven column names, so either one
 * exactly undoes the other.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241113083427_UpdateSaleFactorItems")]
    public partial class UpdateSaleFactorItems : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because each column is non-nullable, rows already in SaleFactors need a value when
            // the column is created; defaultValue 0L gives every existing row 0 here and in each
            // of the six additions below.
            migrationBuilder.AddColumn<long>(
                name: "Balance",
                table: "SaleFactors",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "Discount",
                table: "SaleFactors",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "InsuranceShareAmount",
                table: "SaleFactors",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "Paid",
                table: "SaleFactors",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "Payable",
                table: "SaleFactors",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "SupplementInsuranceShareAmount",
                table: "SaleFactors",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // Last of the seven additions; any column added here must also get a matching
            // DropColumn in Down, or reverting would leave it behind.
            migrationBuilder.AddColumn<long>(
                name: "UserShareAmount",
                table: "SaleFactors",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops exactly the columns Up created, so values stored in them are lost on
            // rollback; migrating forward again recreates them holding 0.
            migrationBuilder.DropColumn(
                name: "Balance",
                table: "SaleFactors");

            migrationBuilder.DropColumn(
                name: "Discount",
                table: "SaleFactors");

            migrationBuilder.DropColumn(
                name: "InsuranceShareAmount",
                table: "SaleFactors");

            migrationBuilder.DropColumn(
                name: "Paid",
                table: "SaleFactors");

            migrationBuilder.DropColumn(
                name: "Payable",
                table: "SaleFactors");

            migrationBuilder.DropColumn(
                name: "SupplementInsuranceShareAmount",
                table: "SaleFactors");

            // Final drop, which mirrors the final AddColumn in Up.
            migrationBuilder.DropColumn(
                name: "UserShareAmount",
                table: "SaleFactors");
        }
    }
}
