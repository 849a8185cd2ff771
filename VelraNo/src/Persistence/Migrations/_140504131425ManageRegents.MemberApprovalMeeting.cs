/*
 * Adds fourteen nullable columns to the MemberApprovalModel table when the schema moves forward,
 * and removes the same fourteen when it moves back. Entity Framework Core runs Up or Down through
 * the migration identity that the attributes give it. The DbContext attribute binds the migration
 * to ApplicationDbContext. Up and Down must list the same columns so that a rollback returns the
 * table to its earlier shape.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260704105511_140504131425ManageRegents")]
    public partial class _140504131425ManageRegents : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every added column is nullable, so rows that already exist get NULL and no default
            // value is needed. Adding them leaves existing data unchanged.
            migrationBuilder.AddColumn<string>(
                name: "AccordingToNatureMeeting",
                table: "MemberApprovalModel",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);

            // Integer columns store plain numbers. The nullable setting lets "nothing recorded"
            // differ from zero.
            migrationBuilder.AddColumn<int>(
                name: "AccordingToNoAttendanceMeeting",
                table: "MemberApprovalModel",
                type: "int",
                nullable: true);

            // Stored as int, so any enum mapped to this column is saved as its numeric value.
            migrationBuilder.AddColumn<int>(
                name: "ApproverType",
                table: "MemberApprovalModel",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "BoardOfDirectMeetingType",
                table: "MemberApprovalModel",
                type: "int",
                nullable: true);

            // datetimeoffset keeps the UTC offset with the moment, so equal instants from
            // different offsets compare as equal.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateApprovalMeeting",
                table: "MemberApprovalModel",
                type: "datetimeoffset",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "MemberPosition",
                table: "MemberApprovalModel",
                type: "int",
                nullable: true);

            // NumberApplicantVotes, TotalVotes and Quorum are separate nullable ints. No
            // constraint here links them, so a check such as votes not exceeding the total must
            // come from the application.
            migrationBuilder.AddColumn<int>(
                name: "NumberApplicantVotes",
                table: "MemberApprovalModel",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ParticipationType",
                table: "MemberApprovalModel",
                type: "int",
                nullable: true);

            // The amount is kept as text of up to 100 characters, so the database does no numeric
            // checks or arithmetic on it.
            migrationBuilder.AddColumn<string>(
                name: "PaymentAmountRal",
                table: "MemberApprovalModel",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "Quorum",
                table: "MemberApprovalModel",
                type: "int",
                nullable: true);

            // The size comes only from the store type nvarchar(50), with no maxLength argument as
            // the 100-character columns have, so the model metadata records no length for this
            // column.
            migrationBuilder.AddColumn<string>(
                name: "ReferenceMeetingNumber",
                table: "MemberApprovalModel",
                type: "nvarchar(50)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RegistrationMeetingNumber",
                table: "MemberApprovalModel",
                type: "nvarchar(50)",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "TotalVotes",
                table: "MemberApprovalModel",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "VotingInMeeting",
                table: "MemberApprovalModel",
                type: "nvarchar(50)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops each column with its data. Applying Up again recreates the
            // columns empty, not with the old values.
            migrationBuilder.DropColumn(
                name: "AccordingToNatureMeeting",
                table: "MemberApprovalModel");

            // Nothing here creates an index or key on these columns, so they can be dropped in any
            // order. This order follows Up.
            migrationBuilder.DropColumn(
                name: "AccordingToNoAttendanceMeeting",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "ApproverType",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "BoardOfDirectMeetingType",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "DateApprovalMeeting",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "MemberPosition",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "NumberApplicantVotes",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "ParticipationType",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "PaymentAmountRal",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "Quorum",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "ReferenceMeetingNumber",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "RegistrationMeetingNumber",
                table: "MemberApprovalModel");

            migrationBuilder.DropColumn(
                name: "TotalVotes",
                table: "MemberApprovalModel");

            // This is the last of the fourteen drops, matching the last column that Up adds.
            migrationBuilder.DropColumn(
                name: "VotingInMeeting",
                table: "MemberApprovalModel");
        }
    }
}
