/*
 * Adds five boolean reception-receipt flags to the CenterSettings table and removes them again on
 * rollback. EF Core finds this class through the Migration attribute and the DbContext attribute
 * that ties it to ApplicationDbContext. It runs Up when the migration is applied and Down when it
 * is reverted. The two methods mirror each other column for column, so a flag added in one must
 * also be handled in the other.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250817093658_UpdateCenterSettingReceptionReceipt")]
    public partial class UpdateCenterSettingReceptionReceipt : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A non-nullable column needs a default for rows that already exist, so every current
            // CenterSettings row gets false and each center starts with this flag off.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowCenterDiscount",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowDoctorDiscount",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowInsuranceContractDiscount",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowServiceDiscount",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This column follows the same pattern as the four above: the SQL Server bit type
            // backs a bool property.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowSupplementInsuranceContractDiscount",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its stored values, so reapplying Up afterwards resets
            // every flag to false rather than restoring earlier settings.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowCenterDiscount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowDoctorDiscount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowInsuranceContractDiscount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowServiceDiscount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowSupplementInsuranceContractDiscount",
                table: "CenterSettings");
        }
    }
}
