/*
 * Entity Framework Core migration for ApplicationDbContext that adds a required bigint
 * InsuranceFixedAmount column to CenterServiceDetails on upgrade and removes it on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241019105212_AddInsuranceFixedAmountToCenterServiceDetail")]
    public partial class AddInsuranceFixedAmountToCenterServiceDetail : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of 0 gives rows that already exist a value for the non-nullable column.
            migrationBuilder.AddColumn<long>(
                name: "InsuranceFixedAmount",
                table: "CenterServiceDetails",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored amounts, and running Up again brings the
            // column back filled with 0.
            migrationBuilder.DropColumn(
                name: "InsuranceFixedAmount",
                table: "CenterServiceDetails");
        }
    }
}
