/*
 * Schema migration that adds a required integer column, DoctorSalaryType, to the
 * DoctorSaloryDetail table when applied, and removes it when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251102082654_UpdateDoctorSalarySettingDetail")]
    public partial class UpdateDoctorSalarySettingDetail : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is not nullable, so rows that already exist need a value; defaultValue 0
            // fills each of them when the column is added.
            migrationBuilder.AddColumn<int>(
                name: "DoctorSalaryType",
                table: "DoctorSaloryDetail",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored value, so rolling back and then applying
            // again leaves each row at 0.
            migrationBuilder.DropColumn(
                name: "DoctorSalaryType",
                table: "DoctorSaloryDetail");
        }
    }
}
