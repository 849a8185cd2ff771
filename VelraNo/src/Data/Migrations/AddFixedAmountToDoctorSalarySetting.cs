/*
 * Adds a required bigint FixedDailyAmount column to the DoctorSalarySettings table, and Down
 * removes it again when the migration is rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240206054040_AddFixedAmountToDoctorSalarySetting")]
    public partial class AddFixedAmountToDoctorSalarySetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of 0 fills the column for existing rows, since a non-nullable column
            // cannot be added to a populated table without a value.
            migrationBuilder.AddColumn<long>(
                name: "FixedDailyAmount",
                table: "DoctorSalarySettings",
                type: "bigint",
                nullable: false,
                defaultValue: 0L
            );
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored amounts, and re-applying Up afterwards
            // resets them all to 0.
            migrationBuilder.DropColumn(
                name: "FixedDailyAmount",
                table: "DoctorSalarySettings"
            );
        }
    }
}
