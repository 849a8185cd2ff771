/*
 * Adds two required columns to the DoctorSalarySettings table when the migration is applied and
 * drops them again when it is rolled back.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251130074503_UpdateDoctorSalaryTotalHourPerMonth")]
    public partial class UpdateDoctorSalaryTotalHourPerMonth : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows that already exist are filled with the default 0
            // when it is added.
            migrationBuilder.AddColumn<long>(
                name: "AmountPerHour",
                table: "DoctorSalarySettings",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // decimal(18,4) keeps four fractional digits and up to fourteen integer digits, so a
            // value such as 12.5 is stored as 12.5000; existing rows start at 0.
            migrationBuilder.AddColumn<decimal>(
                name: "TotalWorkedHours",
                table: "DoctorSalarySettings",
                type: "decimal(18,4)",
                precision: 18,
                scale: 4,
                nullable: false,
                defaultValue: 0m);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any values stored in this column.
            migrationBuilder.DropColumn(
                name: "AmountPerHour",
                table: "DoctorSalarySettings");

            // This column's stored values are also lost on rollback.
            migrationBuilder.DropColumn(
                name: "TotalWorkedHours",
                table: "DoctorSalarySettings");
        }
    }
}
