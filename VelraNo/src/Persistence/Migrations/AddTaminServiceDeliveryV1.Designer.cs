#pragma warning disable CS8618
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    public partial class AddTaminServiceDeliveryV1 : Migration
    {
        public AddTaminServiceDeliveryV1()
        {
        }
    }
}
