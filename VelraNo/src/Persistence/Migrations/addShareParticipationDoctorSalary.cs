/*
 * Applies an Entity Framework Core schema change that adds a nullable integer column,
 * ShareParticipation_PercentagePerShift, to DoctorSalarySettings in Up and removes it in Down when
 * the migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260627070226_add-ShareParticipation-DoctorSalary")]
    public partial class addShareParticipationDoctorSalary : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows receive NULL and need no default value.
            migrationBuilder.AddColumn<int>(
                name: "ShareParticipation_PercentagePerShift",
                table: "DoctorSalarySettings",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it, so reverting loses that data.
            migrationBuilder.DropColumn(
                name: "ShareParticipation_PercentagePerShift",
                table: "DoctorSalarySettings");
        }
    }
}
