/*
 * Entity Framework Core migration that adds a required bigint InsuranceContractDiscount column to
 * the DoneServices table and removes it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240124060006_AddInsuranceDiscount")]
    public partial class AddInsuranceDiscount : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column allows no nulls, so the default of 0 gives every row already in the table
            // a value.
            migrationBuilder.AddColumn<long>(
                name: "InsuranceContractDiscount",
                table: "DoneServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored discounts, so re-applying Up afterwards
            // brings every row back at 0.
            migrationBuilder.DropColumn(
                name: "InsuranceContractDiscount",
                table: "DoneServices");
        }
    }
}
