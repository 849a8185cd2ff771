using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250213112257_AddGenerahHealthInfo_To_DoneServices")]
    public partial class AddGenerahHealthInfo_To_DoneServices : Migration
    {
    }
}
