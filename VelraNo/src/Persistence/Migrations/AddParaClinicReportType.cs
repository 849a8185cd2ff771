/*
 * An Entity Framework Core migration that adds a lookup table of paraclinical report types, seeds
 * it, and links the existing ReportType columns of ParaClinicReports and ParaClinicReportTemplates
 * to it. Up creates and fills the table before adding the foreign keys, so that existing
 * ReportType values have rows to point at. Down reverses this: it drops the incoming keys first,
 * then the table, then the indexes added on the two referencing tables.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250707080734_AddParaClinicReportType")]
    public partial class AddParaClinicReportType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Id is an identity column starting at 1 with step 1. OfficeId and ClinicId are
            // nullable, so a type can belong to an office, a clinic, or neither.
            migrationBuilder.CreateTable(
                name: "ParaClinicReportTypes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Name = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    CreateDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDelete = table.Column<bool>(type: "bit", nullable: false),
                    OfficeId = table.Column<int>(type: "int", nullable: true),
                    ClinicId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ParaClinicReportTypes", x => x.Id);
                    // Both owner keys use NoAction, so deleting a clinic or office that still has
                    // report types is refused rather than cascaded.
                    table.ForeignKey(
                        name: "FK_ParaClinicReportTypes_Clinics_ClinicId",
                        column: x => x.ClinicId,
                        principalTable: "Clinics",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.NoAction);
                    table.ForeignKey(
                        name: "FK_ParaClinicReportTypes_Offices_OfficeId",
                        column: x => x.OfficeId,
                        principalTable: "Offices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.NoAction);
                });

            // These rows are all shared types, with null clinic and office. Their CreateDate
            // values are fixed in the migration and not taken when it runs. Explicit Ids 1 to 9 go
            // into the identity column; the SQL Server provider wraps such seed inserts in
            // IDENTITY_INSERT. Later identity values continue past the highest Id.
            migrationBuilder.InsertData(
                table: "ParaClinicReportTypes",
                columns: new[] { "Id", "ClinicId", "CreateDate", "IsDelete", "Name", "OfficeId" },
                values: new object[,]
                {
                    { 1, null, new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6747), false, "آزمایش خون", null },
                    { 2, null, new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6896), false, "سونوگرافی", null },
                    { 3, null, new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6898), false, "سی تی اسکن", null },
                    { 4, null, new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6904), false, "آندوسکوپی", null },
                    { 5, null, new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6905), false, "اکوکاردیوگرافی", null },
                    { 6, null, new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6906), false, "ام آر آی", null },
                    { 7, null, new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6907), false, "رادیولوژی", null },
                    { 8, null, new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6908), false, " ماموگرافی", null },
                    { 9, null, new DateTime(2025, 7, 7, 11, 37, 29, 497, DateTimeKind.Local).AddTicks(6910), false, "سی تی آنژیوگرافی", null }
                });

            // These indexes on the existing ReportType columns support the foreign keys added
            // below and lookups of reports or templates by type.
            migrationBuilder.CreateIndex(
                name: "IX_ParaClinicReportTemplates_ReportType",
                table: "ParaClinicReportTemplates",
                column: "ReportType");

            migrationBuilder.CreateIndex(
                name: "IX_ParaClinicReports_ReportType",
                table: "ParaClinicReports",
                column: "ReportType");

            // Indexes on the new table's two owner columns. Dropping the table in Down removes
            // them with it.
            migrationBuilder.CreateIndex(
                name: "IX_ParaClinicReportTypes_ClinicId",
                table: "ParaClinicReportTypes",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_ParaClinicReportTypes_OfficeId",
                table: "ParaClinicReportTypes",
                column: "OfficeId");

            // The insert above must come first. Adding this key fails if any existing
            // ParaClinicReports row holds a ReportType with no matching Id. NoAction means a
            // referenced type cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_ParaClinicReports_ParaClinicReportTypes_ReportType",
                table: "ParaClinicReports",
                column: "ReportType",
                principalTable: "ParaClinicReportTypes",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_ParaClinicReportTemplates_ParaClinicReportTypes_ReportType",
                table: "ParaClinicReportTemplates",
                column: "ReportType",
                principalTable: "ParaClinicReportTypes",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both incoming keys must be dropped before the table, because SQL Server refuses to
            // drop a table that is still referenced by a foreign key.
            migrationBuilder.DropForeignKey(
                name: "FK_ParaClinicReports_ParaClinicReportTypes_ReportType",
                table: "ParaClinicReports");

            migrationBuilder.DropForeignKey(
                name: "FK_ParaClinicReportTemplates_ParaClinicReportTypes_ReportType",
                table: "ParaClinicReportTemplates");

            // Dropping the table also removes its seed rows, its own foreign keys to Clinics and
            // Offices, and its ClinicId and OfficeId indexes.
            migrationBuilder.DropTable(
                name: "ParaClinicReportTypes");

            // The ReportType columns themselves stay, since Up did not create them; only the
            // indexes added by Up are removed.
            migrationBuilder.DropIndex(
                name: "IX_ParaClinicReportTemplates_ReportType",
                table: "ParaClinicReportTemplates");

            migrationBuilder.DropIndex(
                name: "IX_ParaClinicReports_ReportType",
                table: "ParaClinicReports");
        }
    }
}
