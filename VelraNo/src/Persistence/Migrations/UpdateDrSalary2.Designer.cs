using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251116054258_UpdateDrSalary2")]
    public partial class UpdateDrSalary2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<long>(
                name: "OvertimeAmountPerHour",
                table: "DoctorSalarySettings",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<decimal>(
                name: "TotalOvertimeWorkedHours",
                table: "DoctorSalarySettings",
                type: "decimal(18,4)",
                precision: 18,
                scale: 4,
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<int>(
                name: "TotalWorkedDays",
                table: "DoctorSalarySettings",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "OvertimeAmountPerHour",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "TotalOvertimeWorkedHours",
                table: "DoctorSalarySettings");

            migrationBuilder.DropColumn(
                name: "TotalWorkedDays",
                table: "DoctorSalarySettings");
        }
    }
}
