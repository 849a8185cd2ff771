/*
 * Moves the nullable CallServiceHost text column from the Departments table to the Rooms table,
 * and Down moves it back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250417103203_AddCallServiceHostToRoom")]
    public partial class AddCallServiceHostToRoom : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Up drops this column before adding the Rooms one, so values held in Departments are
            // discarded and none are copied into Rooms.
            migrationBuilder.DropColumn(
                name: "CallServiceHost",
                table: "Departments");

            migrationBuilder.AddColumn<string>(
                name: "CallServiceHost",
                table: "Rooms",
                type: "nvarchar(max)",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down mirrors Up in reverse order, so Departments gets back an empty nullable column.
            migrationBuilder.DropColumn(
                name: "CallServiceHost",
                table: "Rooms");

            migrationBuilder.AddColumn<string>(
                name: "CallServiceHost",
                table: "Departments",
                type: "nvarchar(max)",
                nullable: true);
        }
    }
} 
