using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240901174633_UpdateDoneServiceForSharedFolders")]
    public partial class UpdateDoneServiceForSharedFolders : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsGrabbed",
                table: "DoneServices");

            migrationBuilder.AddColumn<DateTime>(
                name: "GrabbedAt",
                table: "DoneServices",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "GrabbedBy",
                table: "DoneServices",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_DoneServices_GrabbedBy",
                table: "DoneServices",
                column: "GrabbedBy");

            migrationBuilder.AddForeignKey(
                name: "FK_DoneServices_Users_GrabbedBy",
                table: "DoneServices",
                column: "GrabbedBy",
                principalTable: "Users",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_DoneServices_Users_GrabbedBy",
                table: "DoneServices");

            migrationBuilder.DropIndex(
                name: "IX_DoneServices_GrabbedBy",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "GrabbedAt",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "GrabbedBy",
                table: "DoneServices");

            migrationBuilder.AddColumn<bool>(
                name: "IsGrabbed",
                table: "DoneServices",
                type: "bit",
                nullable: true);
        }
    }
}
