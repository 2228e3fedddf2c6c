// Stands in for Dapper.Contrib (no registry here serves it): the mapping attributes that the
// shared models carry. Nothing here reads them; they only mark tables, keys and unwritten columns.
namespace Dapper.Contrib.Extensions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ExplicitKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class WriteAttribute(bool write) : Attribute
    {
        public bool Write { get; } = write;
    }
}
