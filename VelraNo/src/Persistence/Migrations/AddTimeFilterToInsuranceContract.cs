/*
 * Adds two nullable time-of-day columns, FromTime and ToTime, to the InsuranceContracts table, and
 * removes both again when the migration is reverted.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251218074241_AddTimeFilterToInsuranceContract")]
    public partial class AddTimeFilterToInsuranceContract : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing contract rows receive NULL and no default value is needed.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "FromTime",
                table: "InsuranceContracts",
                type: "time",
                nullable: true);

            // ToTime mirrors FromTime with the same store type and nullability.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "ToTime",
                table: "InsuranceContracts",
                type: "time",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any times stored in them, so reverting loses that
            // data.
            migrationBuilder.DropColumn(
                name: "FromTime",
                table: "InsuranceContracts");

            migrationBuilder.DropColumn(
                name: "ToTime",
                table: "InsuranceContracts");
        }
    }
}
