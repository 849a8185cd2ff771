/*
 * EF Core migration that gives ParaClinicReports rows an optional link to
 * ParaClinicReportTemplates. Up adds a nullable int TemplateId column, indexes it and constrains
 * it to the templates' Id. Down undoes these steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240120104720_Update_ParaclinicReport")]
    public partial class Update_ParaclinicReport : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing report rows need no template value when the column is added.
            migrationBuilder.AddColumn<int>(
                name: "TemplateId",
                table: "ParaClinicReports",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_ParaClinicReports_TemplateId",
                table: "ParaClinicReports",
                column: "TemplateId");

            // No onDelete argument is passed, so the library's default referential action applies.
            migrationBuilder.AddForeignKey(
                name: "FK_ParaClinicReports_ParaClinicReportTemplates_TemplateId",
                table: "ParaClinicReports",
                column: "TemplateId",
                principalTable: "ParaClinicReportTemplates",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped before the index and the column, because the column cannot
            // be removed while a key still refers to it.
            migrationBuilder.DropForeignKey(
                name: "FK_ParaClinicReports_ParaClinicReportTemplates_TemplateId",
                table: "ParaClinicReports");

            migrationBuilder.DropIndex(
                name: "IX_ParaClinicReports_TemplateId",
                table: "ParaClinicReports");

            migrationBuilder.DropColumn(
                name: "TemplateId",
                table: "ParaClinicReports");
        }
    }
}
