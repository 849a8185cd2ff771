/*
 * Adds seven boolean flag columns to the CenterSettings table, each non-nullable and defaulting to
 * false, so every existing row starts with all flags off. Up adds the columns and Down drops the
 * same seven, restoring the earlier schema when the database is rolled back past this migration.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250603051806_AddReceptionSettingToCenterSetting")]
    public partial class AddReceptionSettingToCenterSetting : Migration
    {
        /// <summary>
        /// اعمال تغییرات به پایگاه داده
        /// </summary>
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default is required because the column is NOT NULL: rows already in the
            // table need a value, and adding the column without one would fail. "bit" is the SQL
            // Server type that holds a C# bool.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionSetting_IsDepartmentDisabled",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionSetting_IsExternalDoctorDisabled",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionSetting_IsReagentDisabled",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionSetting_IsReceptionGroupDisabled",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionSetting_IsRoomDisabled",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Like the columns above, this one reads false on every pre-existing row, so no row
            // starts with this option disabled.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionSetting_IsSalamatReferenceCodeDisabled",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This is the last of the seven columns. Any column added to Up needs a matching
            // DropColumn in Down, or a rollback leaves it behind.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionSetting_IsSupplementInsuranceDisabled",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <summary>
        /// بازگشت تغییرات از پایگاه داده
        /// </summary>
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its stored values. A rollback loses any flag set to true
            // after Up ran, and running Up again brings back only false.
            migrationBuilder.DropColumn(
                name: "ReceptionSetting_IsDepartmentDisabled",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionSetting_IsExternalDoctorDisabled",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionSetting_IsReagentDisabled",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionSetting_IsReceptionGroupDisabled",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionSetting_IsRoomDisabled",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionSetting_IsSalamatReferenceCodeDisabled",
                table: "CenterSettings");

            // Down removes exactly the seven columns Up added, one call each, so applying and then
            // reverting leaves CenterSettings unchanged.
            migrationBuilder.DropColumn(
                name: "ReceptionSetting_IsSupplementInsuranceDisabled",
                table: "CenterSettings");
        }
    }
}
