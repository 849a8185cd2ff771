/*
 * Adds two nullable columns to the Receptions table, a next visit date and a comment on it; EF
 * Core runs Up when migrating forward and Down when reverting.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20260118115345_AddNextVisitDate")]
public partial class AddNextVisitDate : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing rows get NULL and need no default value.
        migrationBuilder.AddColumn<DateTime>(
            name: "NextVisitDate",
            table: "Receptions",
            type: "datetime2",
            nullable: true);

        // The column type and maxLength both cap the comment at 1000 characters.
        migrationBuilder.AddColumn<string>(
            name: "NextVisitDateComment",
            table: "Receptions",
            type: "nvarchar(1000)",
            maxLength: 1000,
            nullable: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Reverting drops both columns, so any stored dates and comments are lost.
        migrationBuilder.DropColumn(
            name: "NextVisitDate",
            table: "Receptions");

        migrationBuilder.DropColumn(
            name: "NextVisitDateComment",
            table: "Receptions");
    }
}
