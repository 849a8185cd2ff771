/*
 * Moves reminder tracking details out of PatientReminders into a new PatientReminderTrackings
 * table, and renames two PatientReminders columns. Up drops the user foreign key, renames
 * TrackingUserId to UserId (with its index) and IsCalled to IsFinal, creates the child table with
 * its keys and indexes, then re-adds the user foreign key on the new column name. Down undoes
 * these steps in mirror order and restores the old names and constraint.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260525113601_addTrackerInfoAsATable")]
    public partial class addTrackerInfoAsATable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint is bound to the TrackingUserId column, so it is dropped before the
            // rename and re-created at the end under the new name.
            migrationBuilder.DropForeignKey(
                name: "FK_PatientReminders_Users_TrackingUserId",
                table: "PatientReminders");

            migrationBuilder.RenameColumn(
                name: "TrackingUserId",
                table: "PatientReminders",
                newName: "UserId");

            // A rename keeps each row's stored value, so existing IsCalled flags carry over
            // unchanged as IsFinal.
            migrationBuilder.RenameColumn(
                name: "IsCalled",
                table: "PatientReminders",
                newName: "IsFinal");

            migrationBuilder.RenameIndex(
                name: "IX_PatientReminders_TrackingUserId",
                table: "PatientReminders",
                newName: "IX_PatientReminders_UserId");

            // Identity "1, 1" makes SQL Server number Id from 1 in steps of 1; TrackingUserId is
            // nullable, so a tracking row may have no user.
            migrationBuilder.CreateTable(
                name: "PatientReminderTrackings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    PatientReminderId = table.Column<int>(type: "int", nullable: false),
                    Description = table.Column<string>(type: "nvarchar(700)", maxLength: 700, nullable: true),
                    TrackingUserId = table.Column<int>(type: "int", nullable: true),
                    TrackingDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    SendSMS = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PatientReminderTrackings", x => x.Id);
                    // Cascade means deleting a reminder also deletes all its tracking rows.
                    table.ForeignKey(
                        name: "FK_PatientReminderTrackings_PatientReminders_PatientReminderId",
                        column: x => x.PatientReminderId,
                        principalTable: "PatientReminders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // No onDelete is passed, so the default no-action rule applies and SQL Server
                    // rejects deleting a user still referenced by a tracking row.
                    table.ForeignKey(
                        name: "FK_PatientReminderTrackings_Users_TrackingUserId",
                        column: x => x.TrackingUserId,
                        principalTable: "Users",
                        principalColumn: "Id");
                });

            // Indexes on both foreign key columns back lookups of tracking rows by reminder or by
            // user.
            migrationBuilder.CreateIndex(
                name: "IX_PatientReminderTrackings_PatientReminderId",
                table: "PatientReminderTrackings",
                column: "PatientReminderId");

            migrationBuilder.CreateIndex(
                name: "IX_PatientReminderTrackings_TrackingUserId",
                table: "PatientReminderTrackings",
                column: "TrackingUserId");

            migrationBuilder.AddForeignKey(
                name: "FK_PatientReminders_Users_UserId",
                table: "PatientReminders",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped first because it is bound to UserId, which is renamed back below.
            migrationBuilder.DropForeignKey(
                name: "FK_PatientReminders_Users_UserId",
                table: "PatientReminders");

            // Every tracking row is lost here; nothing copies it back into PatientReminders.
            migrationBuilder.DropTable(
                name: "PatientReminderTrackings");

            migrationBuilder.RenameColumn(
                name: "UserId",
                table: "PatientReminders",
                newName: "TrackingUserId");

            migrationBuilder.RenameColumn(
                name: "IsFinal",
                table: "PatientReminders",
                newName: "IsCalled");

            migrationBuilder.RenameIndex(
                name: "IX_PatientReminders_UserId",
                table: "PatientReminders",
                newName: "IX_PatientReminders_TrackingUserId");

            // Re-created only after the rename, since it names TrackingUserId.
            migrationBuilder.AddForeignKey(
                name: "FK_PatientReminders_Users_TrackingUserId",
                table: "PatientReminders",
                column: "TrackingUserId",
                principalTable: "Users",
                principalColumn: "Id");
        }
    }
}
