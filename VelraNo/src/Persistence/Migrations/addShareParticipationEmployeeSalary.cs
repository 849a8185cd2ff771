/*
 * Adds a nullable integer column, ShareParticipation_PercentagePerShift, to the
 * EmployeeSalarySettings table when applied, and removes it again when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260627074840_add-ShareParticipation-EmployeeSalary")]
    public partial class addShareParticipationEmployeeSalary : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing rows need no default and are left holding NULL.
            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerShift",
                table: "EmployeeSalarySettings",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it, and re-applying Up brings back
            // only an empty column.
            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerShift",
                table: "EmployeeSalarySettings");
        }
    }
}
