using PrilaTec.Models.Book;
using PrilaTec.Net.Response;
using System.Collections.Generic;
using System.Data;

namespace PrilaTec.BLL.Book
{
    /// <summary>
    /// Business layer for the local book library, which is not tied to a device serial code.
    /// </summary>
    public class LocalBookBLL : BaseBLL
    {
        /// <summary>
        /// 查询书库
        /// </summary>
        /// <param name="domainClassCode">一级分类</param>
        /// <param name="topicClassCode">二级分类</param>
        /// <param name="subDomainClassCode">三级分类</param>
        /// <param name="cateId">四级分类</param>
        /// <param name="keyword">检索关键字</param>
        public static List<LocalBook> SelectLocalBooks(string domainClassCode, string topicClassCode, string subDomainClassCode, string cateId, string keyword)
        {
            System.Data.DataTable dt = PrilaTec.DAL.Book.LocalBookDAL.SelectLocalBooks(domainClassCode, topicClassCode, subDomainClassCode, cateId, keyword);
            // Filters are the four classification levels plus a keyword, passed to the data layer
            // unchanged.
            return DataSourceToEntry<LocalBook>(dt);
        }

        /// <summary>
        /// 查询书库
        /// </summary>
        /// <param name="domainClassCode">一级分类</param>
        /// <param name="topicClassCode">二级分类</param>
        /// <param name="subDomainClassCode">三级分类</param>
        /// <param name="cateId">四级分类</param>
        /// <param name="keyword">检索关键字</param>
        public static List<LocalBook> SelectLocalBooks(string domainClassCode, string topicClassCode, string subDomainClassCode, string cateId, string keyword, int pageIndex, int pageSize, out int totalCount)
        {
            System.Data.DataTable dt = PrilaTec.DAL.Book.LocalBookDAL.SelectLocalBooks(domainClassCode, topicClassCode, subDomainClassCode, cateId, keyword, pageIndex, pageSize, out totalCount);
            // totalCount is assigned by the data-layer call before the returned page is mapped.
            return DataSourceToEntry<LocalBook>(dt);
        }

        /// <summary>
        /// 查询本地书库中已存在的书本
        /// </summary>
        /// <param name="bookIds">书本ID</param>
        public static List<string> FindExistLocalBooks(string[] bookIds)
        {
            List<string> result = new List<string>();
            DataTable dt = PrilaTec.DAL.Book.LocalBookDAL.FindExistLocalBooks(bookIds);
            foreach (DataRow item in dt.Rows)
            {
                // Each returned row must supply a bookId column; the ids come back as strings.
                result.Add(item["bookId"].ToString());
            }
            return result;
        }

        /// <summary>
        /// 查询本地书库是否存在此书本
        /// </summary>
        /// <param name="bookId">书本ID</param>
        /// <returns>存在:true 不存在:false</returns>
        public static bool ExistLocalBook(string bookId)
        {
            // A one-element array reuses the batch lookup; any matching row means the book exists.
            DataTable dt = PrilaTec.DAL.Book.LocalBookDAL.FindExistLocalBooks(new string[] { bookId });
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// 添加本地书库
        /// </summary>
        public static bool AddLocalBook(ResponseBook book)
        {
            // The network response is converted to a LocalBook entity before the insert.
            return PrilaTec.DAL.Book.LocalBookDAL.AddLocalBook(LocalBook.FromResponseBook(book));
        }

        /// <summary>
        /// 删除本地书库
        /// </summary>
        public static bool DeleteLocalBooks(string[] bookIds)
        {
            // The array goes to the data layer as is, without the quoting the single-id overload
            // applies.
            return PrilaTec.DAL.Book.LocalBookDAL.DeleteLocalBook(bookIds);
        }

        /// <summary>
        /// 删除本地书库
        /// </summary>
        public static bool DeleteLocalBooks(string bookId)
        {
            // The id becomes a quoted SQL literal with embedded quotes doubled, e.g. "A'1" becomes
            // 'A''1'.
            return PrilaTec.DAL.Book.LocalBookDAL.DeleteLocalBook("\'" + (bookId ?? string.Empty).Replace("\'", "\'\'") + "\'");
        }

        /// <summary>
        /// 清空本地书本
        /// </summary>
        public static bool ClearLocalBook()
        {
            return PrilaTec.DAL.Book.LocalBookDAL.ClearLocalBook();
        }
    }
}
