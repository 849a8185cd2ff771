/*
 * Links report service group rows to center service details: Up indexes
 * ReportServiceGroupServices.CenterServiceDetailId and then makes it a foreign key to
 * CenterServiceDetails.Id, and Down undoes both in reverse order.
 */
#nullable disable
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;


namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240505122018_Add_Report_ServiceGroups2")]
    public partial class Add_Report_ServiceGroups2 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The index supports lookups and joins on CenterServiceDetailId, including the row
            // searches a cascading delete performs.
            migrationBuilder.CreateIndex(
                name: "IX_ReportServiceGroupServices_CenterServiceDetailId",
                table: "ReportServiceGroupServices",
                column: "CenterServiceDetailId");

            // With Cascade, deleting a CenterServiceDetails row also deletes every
            // ReportServiceGroupServices row pointing to it; adding the key fails if existing rows
            // hold ids absent from CenterServiceDetails.
            migrationBuilder.AddForeignKey(
                name: "FK_ReportServiceGroupServices_CenterServiceDetails_CenterServiceDetailId",
                table: "ReportServiceGroupServices",
                column: "CenterServiceDetailId",
                principalTable: "CenterServiceDetails",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
        
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key is dropped before its index, reversing Up, so the index is no longer tied to
            // a constraint when removed.
            migrationBuilder.DropForeignKey(
                name: "FK_ReportServiceGroupServices_CenterServiceDetails_CenterServiceDetailId",
                table: "ReportServiceGroupServices");

            migrationBuilder.DropIndex(
                name: "IX_ReportServiceGroupServices_CenterServiceDetailId",
                table: "ReportServiceGroupServices");
        }
    }
}
