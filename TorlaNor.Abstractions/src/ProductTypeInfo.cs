/*
 * A plain product type record with an integer ID and a name.
 */
namespace TorlaNor.Abstractions
{
    public class ProductTypeInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
