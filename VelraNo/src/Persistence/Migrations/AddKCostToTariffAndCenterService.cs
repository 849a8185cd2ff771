/*
 * Schema migration for ApplicationDbContext that adds cost columns when applied and removes them
 * when rolled back. Up adds one nullable float column to ServiceDetails and the same four
 * non-nullable bigint cost columns to both CenterTariffServices and CenterServiceDetails. Down
 * drops exactly those nine columns. Up and Down must stay mirror images, so any column added or
 * renamed here needs its matching drop, or a rollback leaves the schema out of step with the
 * model.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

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
            // Nullable with no default, so existing rows hold NULL here rather than a number, and
            // code reading it must allow for a missing coefficient.
            migrationBuilder.AddColumn<double>(
                name: "DentalKCoefficient",
                table: "ServiceDetails",
                type: "float",
                nullable: true);

            // The cost columns are NOT NULL, so a default is needed for rows already in the table:
            // each one receives 0 for every new column. For example, a tariff service stored
            // before this migration reads back AnesthesiologistKCost = 0.
            migrationBuilder.AddColumn<long>(
                name: "AnesthesiologistKCost",
                table: "CenterTariffServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "DentalKCost",
                table: "CenterTariffServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "ProfessionalKCost",
                table: "CenterTariffServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "TechnicalKCost",
                table: "CenterTariffServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // These are the same four columns and defaults as on CenterTariffServices, so both
            // tables carry matching cost fields; changing the type or default on one table without
            // the other would make them differ.
            migrationBuilder.AddColumn<long>(
                name: "AnesthesiologistKCost",
                table: "CenterServiceDetails",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "DentalKCost",
                table: "CenterServiceDetails",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "ProfessionalKCost",
                table: "CenterServiceDetails",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "TechnicalKCost",
                table: "CenterServiceDetails",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards whatever values were stored in them, so a rollback
            // loses that data and reapplying Up restores only NULL or 0.
            migrationBuilder.DropColumn(
                name: "DentalKCoefficient",
                table: "ServiceDetails");

            migrationBuilder.DropColumn(
                name: "AnesthesiologistKCost",
                table: "CenterTariffServices");

            migrationBuilder.DropColumn(
                name: "DentalKCost",
                table: "CenterTariffServices");

            migrationBuilder.DropColumn(
                name: "ProfessionalKCost",
                table: "CenterTariffServices");

            migrationBuilder.DropColumn(
                name: "TechnicalKCost",
                table: "CenterTariffServices");

            migrationBuilder.DropColumn(
                name: "AnesthesiologistKCost",
                table: "CenterServiceDetails");

            migrationBuilder.DropColumn(
                name: "DentalKCost",
                table: "CenterServiceDetails");

            migrationBuilder.DropColumn(
                name: "ProfessionalKCost",
                table: "CenterServiceDetails");

            migrationBuilder.DropColumn(
                name: "TechnicalKCost",
                table: "CenterServiceDetails");
        }
    }
}
