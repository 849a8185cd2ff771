/*
 * A choice an attribute offers, made of an Id and a Name, kept in the Options list of
 * GeneralHealthInfoAttribute.
 */
namespace VelraNo.Domain.Entities
{
    public class GeneralHealthInfoAttributeOption
    {
        public int Id { get; set; }
        public string Name { get; set; } = default!;
    }
}
