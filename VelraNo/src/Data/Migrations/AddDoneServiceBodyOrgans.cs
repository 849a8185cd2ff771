/*
 * Replaces the single BodyOrganId column on DoneServices with a DoneServiceBodyOrgans link table,
 * so one done service can refer to many body organs. Up removes the old foreign key, index and
 * column, then creates the link table with its keys and indexes. Down reverses those steps.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240706113922_AddDoneServiceBodyOrgans")]
    public partial class AddDoneServiceBodyOrgans : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key and index are dropped before the column because SQL Server will not
            // drop a column that a constraint or index still references.
            migrationBuilder.DropForeignKey(
                name: "FK_DoneServices_BodyOrgans_BodyOrganId",
                table: "DoneServices");

            migrationBuilder.DropIndex(
                name: "IX_DoneServices_BodyOrganId",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "BodyOrganId",
                table: "DoneServices");

            // Each row links one done service to one body organ, so a service with three organs
            // gets three rows.
            migrationBuilder.CreateTable(
                name: "DoneServiceBodyOrgans",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    BodyOrganId = table.Column<int>(type: "int", nullable: false),
                    DoneServiceId = table.Column<int>(type: "int", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DoneServiceBodyOrgans", x => x.Id);
                    // Cascade means that deleting a body organ also deletes its link rows.
                    table.ForeignKey(
                        name: "FK_DoneServiceBodyOrgans_BodyOrgans_BodyOrganId",
                        column: x => x.BodyOrganId,
                        principalTable: "BodyOrgans",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a done service likewise deletes its link rows.
                    table.ForeignKey(
                        name: "FK_DoneServiceBodyOrgans_DoneServices_DoneServiceId",
                        column: x => x.DoneServiceId,
                        principalTable: "DoneServices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexing each foreign key column lets lookups start from either side of the link.
            migrationBuilder.CreateIndex(
                name: "IX_DoneServiceBodyOrgans_BodyOrganId",
                table: "DoneServiceBodyOrgans",
                column: "BodyOrganId");

            migrationBuilder.CreateIndex(
                name: "IX_DoneServiceBodyOrgans_DoneServiceId",
                table: "DoneServiceBodyOrgans",
                column: "DoneServiceId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The link table is dropped before the old column comes back, so its links are not
            // carried back into DoneServices.
            migrationBuilder.DropTable(
                name: "DoneServiceBodyOrgans");

            // The column is nullable so that existing DoneServices rows can stay without a value.
            migrationBuilder.AddColumn<int>(
                name: "BodyOrganId",
                table: "DoneServices",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_DoneServices_BodyOrganId",
                table: "DoneServices",
                column: "BodyOrganId");

            // No onDelete is given, so this key uses NoAction rather than the cascade used by the
            // link table.
            migrationBuilder.AddForeignKey(
                name: "FK_DoneServices_BodyOrgans_BodyOrganId",
                table: "DoneServices",
                column: "BodyOrganId",
                principalTable: "BodyOrgans",
                principalColumn: "Id");
        }
    }
}
