/*
 * An Entity Framework Core migration bound to ApplicationDbContext whose Up step removes nine
 * pricing, classification and validity columns from the Drugs table, one DropColumn call per
 * column, leaving the table's other columns and rows in place.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250220100306_UpdateDrugs")]
    public partial class UpdateDrugs : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each DropColumn discards that column's stored values for every existing row, so data
            // here is lost once Up runs.
            migrationBuilder.DropColumn(
                name: "BasePrice",
                table: "Drugs");

            migrationBuilder.DropColumn(
                name: "CurrencyShare",
                table: "Drugs");

            migrationBuilder.DropColumn(
                name: "DrugCategoryType",
                table: "Drugs");

            migrationBuilder.DropColumn(
                name: "InterfaceName",
                table: "Drugs");

            migrationBuilder.DropColumn(
                name: "Price",
                table: "Drugs");

            migrationBuilder.DropColumn(
                name: "QueryPhrase",
                table: "Drugs");

            migrationBuilder.DropColumn(
                name: "Type",
                table: "Drugs");

            // ValidFrom and ValidUntil are dropped together, so no validity range remains on
            // Drugs.
            migrationBuilder.DropColumn(
                name: "ValidFrom",
                table: "Drugs");

            migrationBuilder.DropColumn(
                name: "ValidUntil",
                table: "Drugs");
        }
    }
}
