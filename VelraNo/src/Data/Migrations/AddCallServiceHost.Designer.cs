using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240806092141_AddCallServiceHost")]
    partial class AddCallServiceHost
    {
    }
}
