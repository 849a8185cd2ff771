/*
 * Adds two non-nullable columns under EF Core: a SQL Server GUID on CenterAssistantShiftRanges and
 * an integer minute count on AssistantDepartments. Down drops both.
 */
namespace VelraNo.Persistence.Migrations
{
    using System;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using VelraNo.Persistence.DataContext;

    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250115073526_UpdatedAssistantREserveTime")]
    public partial class UpdatedAssistantREserveTime : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // NEWID() runs for each existing row, so every row gets a distinct GUID instead of one
            // shared constant.
            _ = migrationBuilder.AddColumn<Guid>(
                name: "UniqueId",
                table: "CenterAssistantShiftRanges",
                type: "uniqueidentifier",
                nullable: false,
                defaultValueSql: "NEWID()");

            // Existing departments get 0 minutes until the application writes a real duration.
            _ = migrationBuilder.AddColumn<int>(
                name: "ServiceDeliveryDurationInMinutes",
                table: "AssistantDepartments",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards the generated GUIDs; running Up again issues new ones.
            _ = migrationBuilder.DropColumn(
                name: "UniqueId",
                table: "CenterAssistantShiftRanges");

            _ = migrationBuilder.DropColumn(
                name: "ServiceDeliveryDurationInMinutes",
                table: "AssistantDepartments");
        }
    }
}
