/*
 * Row pairing a category ID with a category name, both integers.
 */
namespace PrilaTec.Models.SQLiteModel
{
    public class CategoryInfo
    {
        public int CategoryID { get; set; }

        public int CategoryName { get; set; }
    }
}
