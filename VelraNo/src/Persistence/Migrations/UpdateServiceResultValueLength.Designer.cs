#pragma warning disable CS1591

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250802065350_UpdateServiceResultValueLength")]
    public partial class UpdateServiceResultValueLength : Migration
    {

    }
}
