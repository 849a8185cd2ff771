/*
 * Repoints ParaClinicReports from Receptions to DoneServices and moves the nullable AnswerDate
 * column from Receptions to DoneServices; Down reverses each step. In both directions the old
 * foreign key is dropped first and the new one is added last, after the column and its index have
 * been renamed.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250504063433_UpdateParaClinicReportWithDoneServiceId")]
    public partial class UpdateParaClinicReportWithDoneServiceId : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint must go before its column is renamed and retargeted.
            migrationBuilder.DropForeignKey(
                name: "FK_ParaClinicReports_Receptions_ReceptionId",
                table: "ParaClinicReports");

            // Dropping discards any stored AnswerDate values, and no step copies them into
            // DoneServices.
            migrationBuilder.DropColumn(
                name: "AnswerDate",
                table: "Receptions");

            // A rename keeps the stored ids as they are, so each existing value must match a
            // DoneServices Id before the new key is added.
            migrationBuilder.RenameColumn(
                name: "ReceptionId",
                table: "ParaClinicReports",
                newName: "DoneServiceId");

            migrationBuilder.RenameIndex(
                name: "IX_ParaClinicReports_ReceptionId",
                table: "ParaClinicReports",
                newName: "IX_ParaClinicReports_DoneServiceId");

            // This column is nullable, so existing DoneServices rows get null.
            migrationBuilder.AddColumn<DateTime>(
                name: "AnswerDate",
                table: "DoneServices",
                type: "datetime2",
                nullable: true);

            // Cascade means deleting a DoneServices row also deletes its reports.
            migrationBuilder.AddForeignKey(
                name: "FK_ParaClinicReports_DoneServices_DoneServiceId",
                table: "ParaClinicReports",
                column: "DoneServiceId",
                principalTable: "DoneServices",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This mirrors Up: the key is dropped first, then the column and index are renamed
            // back.
            migrationBuilder.DropForeignKey(
                name: "FK_ParaClinicReports_DoneServices_DoneServiceId",
                table: "ParaClinicReports");

            // Dates recorded on DoneServices are lost here.
            migrationBuilder.DropColumn(
                name: "AnswerDate",
                table: "DoneServices");

            migrationBuilder.RenameColumn(
                name: "DoneServiceId",
                table: "ParaClinicReports",
                newName: "ReceptionId");

            migrationBuilder.RenameIndex(
                name: "IX_ParaClinicReports_DoneServiceId",
                table: "ParaClinicReports",
                newName: "IX_ParaClinicReports_ReceptionId");

            migrationBuilder.AddColumn<DateTime>(
                name: "AnswerDate",
                table: "Receptions",
                type: "datetime2",
                nullable: true);

            // Existing ids must again match Receptions rows for this key to be added.
            migrationBuilder.AddForeignKey(
                name: "FK_ParaClinicReports_Receptions_ReceptionId",
                table: "ParaClinicReports",
                column: "ReceptionId",
                principalTable: "Receptions",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
