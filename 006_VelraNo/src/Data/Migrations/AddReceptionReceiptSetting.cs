#nullable disable


using VelraNo.Domain.Entities;
using Microsoft.EntityFrameworkCore.Migrations;


namespace VelraNo.Data.Migrations
{
    public partial class AddReceptionReceiptSetting : Migration
    {

    }
}
#pragma warning restore CA1861 // Avoid constant arrays as arguments
