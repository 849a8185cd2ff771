/*
 * Evolves the database schema so that receptions can carry a step flag and a done service can
 * record which service detail steps were completed. Up adds the flag column to Receptions, then
 * creates DoneServiceSteps with its keys and an index on each foreign-key column. Down undoes both
 * changes in reverse order and restores the earlier schema.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250305200518_AddHaveStepToReception")]
    public partial class AddHaveStepToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of false is written into every existing
            // Receptions row; without a default, adding the column to a populated table would
            // fail.
            migrationBuilder.AddColumn<bool>(
                name: "HaveStep",
                table: "Receptions",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Each row links one DoneServices row to one ServiceDetailSteps row, with an optional
            // user in DoneById.
            migrationBuilder.CreateTable(
                name: "DoneServiceSteps",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DoneServiceId = table.Column<int>(type: "int", nullable: false),
                    ServiceDetailStepId = table.Column<int>(type: "int", nullable: false),
                    Description = table.Column<string>(type: "nvarchar(700)", maxLength: 700, nullable: true),
                    SequenceLogDonePercent = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DoneById = table.Column<int>(type: "int", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DoneServiceSteps", x => x.Id);
                    // Cascade means deleting a DoneServices row also deletes its step rows.
                    table.ForeignKey(
                        name: "FK_DoneServiceSteps_DoneServices_DoneServiceId",
                        column: x => x.DoneServiceId,
                        principalTable: "DoneServices",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a ServiceDetailSteps row likewise removes every step row that
                    // references it.
                    table.ForeignKey(
                        name: "FK_DoneServiceSteps_ServiceDetailSteps_ServiceDetailStepId",
                        column: x => x.ServiceDetailStepId,
                        principalTable: "ServiceDetailSteps",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // No onDelete is given, so EF's default NoAction applies: a referenced Users
                    // row cannot be deleted while steps point to it. Because DoneById is nullable,
                    // a step may have no user at all.
                    table.ForeignKey(
                        name: "FK_DoneServiceSteps_Users_DoneById",
                        column: x => x.DoneById,
                        principalTable: "Users",
                        principalColumn: "Id");
                });

            // Each foreign-key column gets its own index so that joins and referential checks on
            // it avoid full table scans.
            migrationBuilder.CreateIndex(
                name: "IX_DoneServiceSteps_DoneById",
                table: "DoneServiceSteps",
                column: "DoneById");

            migrationBuilder.CreateIndex(
                name: "IX_DoneServiceSteps_DoneServiceId",
                table: "DoneServiceSteps",
                column: "DoneServiceId");

            migrationBuilder.CreateIndex(
                name: "IX_DoneServiceSteps_ServiceDetailStepId",
                table: "DoneServiceSteps",
                column: "ServiceDetailStepId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its foreign keys and indexes, so none of them needs
            // a separate drop.
            migrationBuilder.DropTable(
                name: "DoneServiceSteps");

            migrationBuilder.DropColumn(
                name: "HaveStep",
                table: "Receptions");
        }
    }
}
