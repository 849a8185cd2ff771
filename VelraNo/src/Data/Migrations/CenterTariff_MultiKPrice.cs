/*
 * Entity Framework Core migration that moves the three K-price columns from the CenterTariffs
 * table to the CenterTariffServices table, and renames IsCustomPrice to NonKService in
 * CenterTariffServices. Down undoes each step in reverse. The attributes tie the migration to
 * ApplicationDbContext and set its order by id.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240110121941_CenterTariff_MultiKPrice")]
    public partial class CenterTariff_MultiKPrice : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping discards the stored tariff-level prices. Nothing copies them into
            // CenterTariffServices before they are removed.
            migrationBuilder.DropColumn(
                name: "AnesthesiologistKPrice",
                table: "CenterTariffs");

            migrationBuilder.DropColumn(
                name: "ProfessionalKPrice",
                table: "CenterTariffs");

            migrationBuilder.DropColumn(
                name: "TechnicalKPrice",
                table: "CenterTariffs");

            // A rename keeps the existing values in the column, unlike a drop followed by an add.
            migrationBuilder.RenameColumn(
                name: "IsCustomPrice",
                table: "CenterTariffServices",
                newName: "NonKService");

            // The column is NOT NULL, so a default is needed to add it to a table that already has
            // rows. Every existing service row gets 0.
            migrationBuilder.AddColumn<long>(
                name: "AnesthesiologistKPrice",
                table: "CenterTariffServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "ProfessionalKPrice",
                table: "CenterTariffServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "TechnicalKPrice",
                table: "CenterTariffServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The service-level price columns and their values are removed first, reversing the
            // last steps of Up.
            migrationBuilder.DropColumn(
                name: "AnesthesiologistKPrice",
                table: "CenterTariffServices");

            migrationBuilder.DropColumn(
                name: "ProfessionalKPrice",
                table: "CenterTariffServices");

            migrationBuilder.DropColumn(
                name: "TechnicalKPrice",
                table: "CenterTariffServices");

            // Restores the old column name with its values intact.
            migrationBuilder.RenameColumn(
                name: "NonKService",
                table: "CenterTariffServices",
                newName: "IsCustomPrice");

            // The re-added tariff columns start at 0 for every row, because the service-level
            // values dropped above are not carried back.
            migrationBuilder.AddColumn<long>(
                name: "AnesthesiologistKPrice",
                table: "CenterTariffs",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "ProfessionalKPrice",
                table: "CenterTariffs",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "TechnicalKPrice",
                table: "CenterTariffs",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }
    }
}
