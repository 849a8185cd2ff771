#pragma warning disable CS0618

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    public partial class AddReceptionIdToSomeEntities : Migration
    {
    }
}
#pragma warning restore CS0618
