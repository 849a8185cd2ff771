using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231101123013_Remove_License_Prop_From_CenterSetting")]
    public partial class Remove_License_Prop_From_CenterSetting : Migration
    {
    }
}
