#nullable disable


using VelraNo.Domain.Entities;
using Microsoft.EntityFrameworkCore.Migrations;


namespace VelraNo.Data.Migrations
{
    public partial class AddReceptionReceiptSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
#pragma warning restore CA1861 // Avoid constant arrays as arguments
