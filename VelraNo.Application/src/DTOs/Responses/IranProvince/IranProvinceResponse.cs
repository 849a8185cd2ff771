/*
 * Holds a province, city and area hierarchy in nested classes; the outer class has no members of
 * its own and only groups the three types, whose arrays start null.
 */
namespace VelraNo.Application.DTOs.Responses.IranProvince;

public class IranProvinceResponse
{

	    public class Provice
	    {
	        public int Id { get; set; }
	        public string Name { get; set; }
	        public City[] Cities { get; set; }

	    }

	    public class City
	    {
	        public int Id { get; set; }
	        public string Name { get; set; }
	        public Area[] Areas { get; set; }

	    }

	    public class Area
	    {
	        public int Id { get; set; }
	        public string Name { get; set; }

	    }

}
