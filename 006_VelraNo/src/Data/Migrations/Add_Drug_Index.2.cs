using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240508064241_Add_Drug_Index")]
    public partial class Add_Drug_Index : Migration
    {
    }
}
