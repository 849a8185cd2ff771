/*
 * Schema migration for ApplicationDbContext that replaces a yes/no reminder flag on CenterSettings
 * with a nullable hour count, and adds nullable int columns to Sms and DoctorReserveTimes. Up
 * applies these changes, and Down drops the three added columns and restores the flag.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241029194012_AddQueReminderSms")]
    public partial class AddQueReminderSms : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Values in this bit column are discarded, and Down cannot recover them.
            migrationBuilder.DropColumn(
                name: "SendSmsBeforeQueueTime",
                table: "CenterSettings");

            // Nullable, so existing rows stay valid without a value; no foreign key or index is
            // created for it.
            migrationBuilder.AddColumn<int>(
                name: "ScheduledSmsId",
                table: "Sms",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ReminderSmsId",
                table: "DoctorReserveTimes",
                type: "int",
                nullable: true);

            // Nullable, so existing centers get no value rather than a zero hour count.
            migrationBuilder.AddColumn<int>(
                name: "SendReserveTimeReminderSmsHowManyHoursBefore",
                table: "CenterSettings",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "ScheduledSmsId",
                table: "Sms");

            migrationBuilder.DropColumn(
                name: "ReminderSmsId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropColumn(
                name: "SendReserveTimeReminderSmsHowManyHoursBefore",
                table: "CenterSettings");

            // Every existing row gets false, whatever the flag held before Up ran.
            migrationBuilder.AddColumn<bool>(
                name: "SendSmsBeforeQueueTime",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }
    }
}
