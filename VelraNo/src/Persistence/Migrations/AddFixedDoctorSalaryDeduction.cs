namespace VelraNo.Persistence.Migrations;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

/// <inheritdoc />
public partial class AddFixedDoctorSalaryDeduction: Migration { }
