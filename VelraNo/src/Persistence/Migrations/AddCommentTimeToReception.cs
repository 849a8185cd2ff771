/*
 * Adds a nullable datetime2 column, CommentTime, to the Receptions table, and drops it again when
 * the migration is rolled back.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <summary>
    /// Adds the time the reception's comment was last set (ReceptionRepository.UpdateComment).
    /// </summary>
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260712100000_AddCommentTimeToReception")]
    public partial class AddCommentTimeToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing reception rows take it without a default value.
            // They hold NULL until a comment time is written.
            migrationBuilder.AddColumn<DateTime>(
                name: "CommentTime",
                table: "Receptions",
                type: "datetime2",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored comment time, so rolling back loses that
            // data.
            migrationBuilder.DropColumn(
                name: "CommentTime",
                table: "Receptions");
        }
    }
}
