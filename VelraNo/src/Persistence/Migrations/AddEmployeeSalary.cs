/*
 * An Entity Framework Core migration whose Up makes no schema change and whose Down, run when the
 * migration is reverted, drops four employee pay tables.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddEmployeeSalary : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "EmployeeDeductions");

            migrationBuilder.DropTable(
                name: "EmployeeSalarySettingPerMonth");

            migrationBuilder.DropTable(
                name: "EmployeeSurplusages");

            // EmployeeSalarySettings is dropped after the other three; the database rejects the
            // drop if another table still holds a foreign key to it.
            migrationBuilder.DropTable(
                name: "EmployeeSalarySettings");
        }
    }
}
