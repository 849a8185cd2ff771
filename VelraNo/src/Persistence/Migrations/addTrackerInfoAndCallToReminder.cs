/*
 * Adds two columns to the PatientReminders table, and Down removes them again. IsCalled is a
 * required bit defaulting to false, and TrackingUserId is an optional int that is indexed and tied
 * by foreign key to Users.Id. Down undoes these steps in reverse order, so the key and index are
 * gone before the columns they depend on.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Persistence.Migrations
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260525071138_addTrackerInfoAndCallToReminder")]
    public partial class addTrackerInfoAndCallToReminder : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of false is what fills it on reminder
            // rows that already exist.
            migrationBuilder.AddColumn<bool>(
                name: "IsCalled",
                table: "PatientReminders",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable, so existing reminders can stay without a tracking user.
            migrationBuilder.AddColumn<int>(
                name: "TrackingUserId",
                table: "PatientReminders",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_PatientReminders_TrackingUserId",
                table: "PatientReminders",
                column: "TrackingUserId");

            migrationBuilder.AddForeignKey(
                name: "FK_PatientReminders_Users_TrackingUserId",
                table: "PatientReminders",
                column: "TrackingUserId",
                principalTable: "Users",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint goes first because it references TrackingUserId, which is dropped
            // below.
            migrationBuilder.DropForeignKey(
                name: "FK_PatientReminders_Users_TrackingUserId",
                table: "PatientReminders");

            migrationBuilder.DropIndex(
                name: "IX_PatientReminders_TrackingUserId",
                table: "PatientReminders");

            migrationBuilder.DropColumn(
                name: "IsCalled",
                table: "PatientReminders");

            // Dropped last, once neither the foreign key nor the index depends on it.
            migrationBuilder.DropColumn(
                name: "TrackingUserId",
                table: "PatientReminders");
        }
    }
}
