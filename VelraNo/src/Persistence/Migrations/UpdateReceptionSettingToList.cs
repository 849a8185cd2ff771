/*
 * An Entity Framework Core migration on the CenterSettings table that replaces seven boolean
 * ReceptionSetting_* columns with one nullable nvarchar(max) column named ReceptionSetting, and
 * can reverse that. Up drops the seven columns and then adds the new one, while Down drops the new
 * column and then re-creates the seven. Neither direction copies values between the old and new
 * columns, so what a row held in the dropped columns is not carried over. The attributes bind the
 * migration to ApplicationDbContext and give it the identifier EF Core records once it has been
 * applied.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250713084837_UpdateReceptionSettingToList")]
    public partial class UpdateReceptionSettingToList : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each of these seven drops removes one column, and the names must match the seven
            // that Down re-creates so that reverting restores the same schema.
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

            migrationBuilder.DropColumn(
                name: "ReceptionSetting_IsSupplementInsuranceDisabled",
                table: "CenterSettings");

            // The column is nullable and has no default, so every existing row reads null here
            // after Up until a value is written. The nvarchar(max) type places no length limit on
            // what is stored.
            migrationBuilder.AddColumn<string>(
                name: "ReceptionSetting",
                table: "CenterSettings",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the string column first discards its contents, because nothing is read from
            // it into the boolean columns added below.
            migrationBuilder.DropColumn(
                name: "ReceptionSetting",
                table: "CenterSettings");

            // Because the column is non-nullable, the default of false is what fills rows that
            // already exist. After Down, every one of the seven flags is false on every row.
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

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionSetting_IsSalamatReferenceCodeDisabled",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This is the last of the seven restored columns. It uses the same name as in Up, with
            // the type bit and a default of false like the other six.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionSetting_IsSupplementInsuranceDisabled",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }
    }
}
