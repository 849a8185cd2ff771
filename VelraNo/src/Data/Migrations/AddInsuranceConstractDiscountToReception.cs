#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240930164357_AddInsuranceConstractDiscountToReception")]
    /// <inheritdoc />
    public partial class AddInsuranceConstractDiscountToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}

#pragma warning restore CA1814 // Prefer jagged arrays over multidimensional
