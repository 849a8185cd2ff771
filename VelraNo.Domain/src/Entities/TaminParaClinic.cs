/*
 * Plain class with its own Id and string service and group codes; it has no base entity and no
 * annotations, so no length limits are declared.
 */
namespace VelraNo.Domain.Entities
{
    public class TaminParaClinic
    {
        public int Id { get; set; }
        public string SrvId { get; set; }
        public string SrvType { get; set; }

        public string SrvCode { get; set; }

        public string SrvName { get; set; }
        public string ParGrpCode { get; set; }
        public string ParGrpRem { get; set; }
        public string WsSrvCode { get; set; }
    }
}
