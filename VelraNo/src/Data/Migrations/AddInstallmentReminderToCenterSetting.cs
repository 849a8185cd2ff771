/*
 * Adds two installment-reminder columns to the CenterSettings table and removes them again on
 * rollback; Up and Down act on the same two columns.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240929112112_AddInstallmentReminderToCenterSetting")]
    public partial class AddInstallmentReminderToCenterSetting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get NULL here rather than a day count.
            migrationBuilder.AddColumn<int>(
                name: "InstallmentReminderDayBeforeDueDate",
                table: "CenterSettings",
                type: "int",
                nullable: true);

            // Non-nullable, so the default of false fills this column for every row that already
            // exists.
            migrationBuilder.AddColumn<bool>(
                name: "SendInstallmentReminderSms",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <summary>
        /// Dropping these columns discards any values stored in them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "InstallmentReminderDayBeforeDueDate",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "SendInstallmentReminderSms",
                table: "CenterSettings");
        }
    }
}
