/*
 * EF Core migration that adds two nullable integer columns, CenterTariffId and
 * InsuranceContractId, to the History table, and removes them again on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250928140955_UpdateAlbenorLog")]
    public partial class UpdateAlbenorLog : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing History rows receive NULL and no default value is required.
            migrationBuilder.AddColumn<int>(
                name: "CenterTariffId",
                table: "History",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "InsuranceContractId",
                table: "History",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down reverses Up column by column; dropping permanently discards any values already
            // stored in these columns.
            migrationBuilder.DropColumn(
                name: "CenterTariffId",
                table: "History");

            migrationBuilder.DropColumn(
                name: "InsuranceContractId",
                table: "History");
        }
    }
}
