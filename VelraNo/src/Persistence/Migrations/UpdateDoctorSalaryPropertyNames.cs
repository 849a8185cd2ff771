/*
 * Renames the year and month columns of DoctorSalarySettings to Year and Month, and Down renames
 * them back so the migration can be rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251102083303_UpdateDoctorSalaryPropertyNames")]
    public partial class UpdateDoctorSalaryPropertyNames : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming in place keeps the values already stored, unlike dropping the column and
            // adding a new one.
            migrationBuilder.RenameColumn(
                name: "PersianYear",
                table: "DoctorSalarySettings",
                newName: "Year");

            migrationBuilder.RenameColumn(
                name: "PersianMonth",
                table: "DoctorSalarySettings",
                newName: "Month");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes both renames from Up, restoring PersianYear and PersianMonth.
            migrationBuilder.RenameColumn(
                name: "Year",
                table: "DoctorSalarySettings",
                newName: "PersianYear");

            // Each rename is independent, so the order of these two calls does not matter.
            migrationBuilder.RenameColumn(
                name: "Month",
                table: "DoctorSalarySettings",
                newName: "PersianMonth");
        }
    }
}
